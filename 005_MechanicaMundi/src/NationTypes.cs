namespace MechanicaMundi
{
    /// <summary>
    /// Нация - et all. enclave.
    /// Отвечает на вопрос, какую награду дать игроку(если есть) после порта/взаимодействия.
    /// </summary>
    public enum NationTypes
    {
        /// <summary>
        /// The type decides the reward after a port visit or an interaction.
        /// </summary>
        ExplorerNation,
        Native,
        Realm
    }
}
