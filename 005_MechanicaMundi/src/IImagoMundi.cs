namespace MechanicaMundi
{
    /// <summary>
    /// Подключение мира к менеджеру, внутренним системам, базам данных.
    /// </summary>
    public interface IImagoMundi
    {
        /// <summary>
        /// Обновить игровые настройки от внутренних систем.
        /// </summary>
        void UpdateGameSettings();
        /// <summary>
        /// Сообщить о начале нового часа в Мире. 
        /// </summary>
        void NewHour();
        /// <summary>
        /// Сообщить о начале нового дня в Мире. 
        /// </summary>
        void NewDay();
        /// <summary>
        /// Получить папку с автосейвом - последней игрой.
        /// </summary>
        string GetAutosaveFolder();
    }
}
