// The battle rules that need no scene, and CoroutineWithData.
using System.Collections;
using System.Linq;
using UnityEngine;
using Xunit;

public class RuleTests : GameTest
{
    [Fact]
    public void DamageStaysWithinItsDocumentedRange()
    {
        // CalculateDamage, AppliedDamage and GenerateCrit are called directly on a BattleSystem
        // component that sits on a bare GameObject.
        var battle = new GameObject("battle").AddComponent<BattleSystem>();
        // Each case takes 200 samples so the random offset is likely to reach both ends, and every
        // sample must stay inside the bounds asserted below.
        int[] plain = Enumerable.Range(0, 200).Select(i => battle.CalculateDamage(10, 16, false, false)).ToArray();
        int[] effective = Enumerable.Range(0, 200).Select(i => battle.CalculateDamage(10, 16, true, false)).ToArray();
        // This call leaves out the last argument, so it takes its default value. Its expected
        // range of 28 to 48 lies above the effective range.
        int[] crits = Enumerable.Range(0, 200).Select(i => battle.CalculateDamage(10, 16, true)).ToArray();
        // 10 + 16^0.75 = 18, offset -3..8; effective 27 with the same offset; a crit adds 75% to 125%.
        Assert.All(plain, d => Assert.InRange(d, 15, 26));
        Assert.All(effective, d => Assert.InRange(d, 24, 35));
        Assert.All(crits, d => Assert.InRange(d, 28, 48));
        // A larger second argument lowers the applied damage: 30 falls by 5 against 16 and by 11
        // against 81.
        Assert.Equal(25, battle.AppliedDamage(30, 16));
        Assert.Equal(19, battle.AppliedDamage(30, 81));
        // 5% with no luck; certain once 5 + luck^(2/3) reaches 100.
        Assert.InRange(Enumerable.Range(0, 2000).Count(i => battle.GenerateCrit(0)), 60, 140);
        // 1000^(2/3) is 100, so 5 + 100 is past 100 and every roll must crit.
        Assert.True(Enumerable.Range(0, 200).All(i => battle.GenerateCrit(1000)));
    }

    [Fact]
    public void UnitsTakeDamageAndHealWithinTheirBounds()
    {
        // Enemy is built with ScriptableObject.CreateInstance, so no scene object is needed.
        var unit = ScriptableObject.CreateInstance<Enemy>();
        unit.maxHP = 50;
        unit.currentHP = 10;
        // 10 - 9 leaves 1 HP, so TakeDamage returns false. The next 5 would take it to -4, but HP
        // is clamped to 0 and the call returns true.
        Assert.False(unit.TakeDamage(9));
        Assert.True(unit.TakeDamage(5));
        Assert.Equal(0, unit.currentHP);
        // 0 + 60 is capped at maxHP 50, and a heal at full HP leaves it at 50.
        unit.Heal(60);
        Assert.Equal(50, unit.currentHP);
        unit.Heal(10);
        Assert.Equal(50, unit.currentHP);
    }

    [Fact]
    public void StatusEffectsCountDownAndReset()
    {
        var status = new StatusEffect(StatusEffect.Effect.BURN, 2);
        // Three decrements from 2 reach -1, so the counter is not clamped at zero. ResetTurns
        // restores the starting 2.
        status.DecreaseTurns();
        status.DecreaseTurns();
        status.DecreaseTurns();
        Assert.Equal(-1, status.GetTurnsLeft());
        status.ResetTurns();
        Assert.Equal(2, status.GetTurnsLeft());
        Assert.Equal(StatusEffect.Effect.BURN, status.GetEffect());
    }

    [Fact]
    public void JsonHelperWrapsAnArray()
    {
        // The second element is JSON text, but it is escaped as a string inside the Items wrapper,
        // not nested as an object.
        string json = JsonHelper.ToJson(new[] { "a", "{\"b\":1}" });
        Assert.Equal("{\"Items\":[\"a\",\"{\\\"b\\\":1}\"]}", json);
        Assert.Equal(new[] { "a", "{\"b\":1}" }, JsonHelper.FromJson<string>(json));
    }

    /// <summary>
    /// The first value is yielded at once, and the WaitForSeconds holds back the 3 for 0.1 seconds.
    /// </summary>
    static IEnumerator Count()
    {
        yield return 1;
        yield return new WaitForSeconds(0.1f);
        yield return 3;
    }

    [Fact]
    public void CoroutineWithDataHoldsTheLastYieldedValue()
    {
        Start("LevelLoader");
        // The coroutine runs on the LevelLoader component. The first yield has already set result
        // to 1 when the constructor returns, and 3 appears only after the wait has passed.
        var data = new CoroutineWithData(Find<LevelLoader>(), Count());
        Assert.Equal(1, data.result);
        Play("wait 0.2");
        Assert.Equal(3, data.result);
    }
}
