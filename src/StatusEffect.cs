/// <summary>
/// Tracks one status effect and the turns it has left. The constructor sets the countdown to the
/// full duration, DecreaseTurns lowers it by one without stopping at zero, and ResetTurns restores
/// the original duration.
/// </summary>
public class StatusEffect
{
    public enum Effect
    {
        NONE,
        STORM,
        BURN,
        SLOW,
        DIZZY,
        RELAXED,
        BLIND
    }

    private Effect effect;
    private int statusTurns;
    private int turnsLeft;

    public StatusEffect(Effect effect, int statusTurns)
    {
        this.effect = effect;
        this.statusTurns = statusTurns;
        this.turnsLeft = statusTurns;
    }

    public void DecreaseTurns()
    {
        --turnsLeft;
    }

    public int GetTurnsLeft()
    {
        return turnsLeft;
    }

    public Effect GetEffect()
    {
        return effect;
    }

    public void ResetTurns()
    {
        turnsLeft = statusTurns;
    }
}
