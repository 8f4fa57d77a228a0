/*
 * Enumerates the goods kinds, from gems and precious metals to provisions.
 */
namespace MechanicaMundi
{
    /// <summary>
    /// Товар.
    /// </summary>
    public enum GoodsTypes
    {
        Gems,
        Gold,
        Silver,
        Ivory,
        Dyewood,
        Spices,
        Perl,
        Provision,
    }
}
