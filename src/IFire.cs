/// <summary>
/// Something that burns: fire damage first wears down its fire resistance, then hurts it.
/// </summary>
public interface IFire
{
    float MaxFireResistance { get; }
    float FireResistance { get; set; }
    void DealFireDamage(float damage);
    void RenewFireResistance();
}
