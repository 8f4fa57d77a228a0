namespace MechanicaMundi
{
    /// <summary>
    /// Типы доступных контратов.
    /// </summary>
    public enum ContratoTypes
    {
        /// <summary>
        /// Нет.
        /// </summary>
        NoContrato,
        /// <summary>
        /// Выпуск в море после Академии.
        /// </summary>
        Graduito,
        /// <summary>
        /// Нанесение на карту открытой местности.
        /// </summary>
        Exploracion,
        /// <summary>
        /// Найти неких людей или предметы. Возможно больше без наград за открытия.
        /// </summary>
        Busqueda,
        /// <summary>
        /// Демонстрация.
        /// </summary>
        DEMO
    }
}
