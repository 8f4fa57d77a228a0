namespace MechanicaMundi
{
    /// <summary>
    /// Типы уведомлений.
    /// 
    /// Отвечает за всплытие в центре экрана уведомлений на основании введённых в игру терминов.
    /// </summary>
    public enum NoticeTypes
    {
        /// <summary>
        /// Начало новой игры.
        /// </summary>
        NewGameStart,
        /// <summary>
        /// Появилась возможность зайти в порт.
        /// </summary>
        TerraOnHorizon,
        NoFuel,
    }
}
