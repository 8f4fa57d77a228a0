namespace MechanicaMundi
{
    /// <summary>
    /// Заглушка для реализации способности навигатора автовести корабль к цели в случае
    /// действий главного игрока.
    /// </summary>
    public interface IAutoPilot
    {
        /// <summary>
        /// Сообщение о достижении целевой позиции.
        /// </summary>
        void TargetPointReached();
    }
}
