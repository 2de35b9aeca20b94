/*
 * Holds a skill's damage and crowd-control settings and scales them with the caster's stats. The
 * string-dispatching SendMessage routes to ApplyPenetration, which picks the penetration for the
 * skill's damage type and, for physical damage, the crit value, and to ApplyAmplifier, which
 * multiplies Dmg by the matching bonus and that crit. Penetration must be applied before
 * amplification. The static TakeDmg then turns a damage value, defense and penetration into HP
 * loss and passes any crowd-control effect to a per-type handler.
 */
using UnityEngine;

public class SkillGeneric : MonoBehaviour
{
    public float Dmg;
    public DmgType DmgType;
    public CCType CCType;
    public float CCDuration;
    public float CCIntensity;

    /// <summary>
    /// Set by ApplyPenetration; a True damage type leaves it unchanged.
    /// </summary>
    public int Pen;
    
    public float Crit { get; private set; }

    private void Start()
    {
        
    }

    private void Update()
    {
        
    }


    /// <summary>
    /// Dispatches by name without reflection, so the four values arrive as ints. Names other than
    /// the two below are ignored, and requireReceiver is never read.
    /// </summary>
    public void SendMessage(string methodName, int Phy, int EM, int BC, int other, SendMessageOptions requireReceiver = SendMessageOptions.RequireReceiver)
    {
        if (methodName == "ApplyPenetration")
        {
            ApplyPenetration(Phy, EM, BC, other);
        }
        if (methodName == "ApplyAmplifier")
        {
            ApplyAmplifier(Phy, EM, BC, other);
        }
    }

    /// <summary>
    /// The fourth argument is read only for physical damage, where it becomes Crit.
    /// </summary>
    public void ApplyPenetration(int ArmorPen, int EMPen, int BCPen, float other)
    {
        switch (DmgType)
        {
            case DmgType.Phy:
                Pen = ArmorPen;
                Crit = other; //目標の暴撃は「ダメージ倍率」にかけている
                break;
            case DmgType.EM:
                Pen = EMPen;
                break;
            case DmgType.BC:
                Pen = BCPen;
                break;
        }
    }

    /// <summary>
    /// Scales Dmg in place, so every call compounds on earlier ones.
    /// </summary>
    public void ApplyAmplifier(float PhyBonus, float EMBonus, float BCBonus, float other)
    {
        switch (DmgType)
        {
            case DmgType.True:
                Dmg *= 1 + other / 100;
                break;
            case DmgType.Phy:
                // With Dmg 100, PhyBonus 20, other 10 and Crit 50: 100 × 1.3 × 1.5 = 195.
                Dmg *= (1 + (PhyBonus + other) / 100) * (1 + Crit / 100);
                break;
            case DmgType.EM:
                Dmg *= 1 + (EMBonus + other) / 100;
                break;
            case DmgType.BC:
                Dmg *= 1 + (BCBonus + other) / 100;
                break;
        }
    }

    /// <summary>
    /// Subtracts from the caller's HP through ref, and skips the damage step on a null Dmg and the
    /// crowd-control step on a null CCType.
    /// </summary>
    public static void TakeDmg(ref int CurHP, float? Dmg, DmgType dmgType, CCType? CCType, float CCDuration, float CCIntensity, float Def, float Pen)
    {
        if (Dmg != null)
        {
            // Effective defense Def − Pen both scales damage down and is subtracted; Dmg 200, Def
            // 100, Pen 0 gives 200 × (1 − 100/1100) − 100 ≈ 81.8, truncated to 81, and negatives
            // become 0.
            var FinalDmg = (int)(Dmg * (1 - (Def - Pen) / (1000 + Def - Pen)) - Def + Pen);
            if (FinalDmg <= 0)
                FinalDmg = 0;
            CurHP -= FinalDmg;
        }

        if (CCType != null)
        {
            switch (CCType)
            {
                case global::CCType.slow:
                    Slow(CCDuration, CCIntensity);
                    break;
                case global::CCType.root:
                    Root(CCDuration);
                    break;
                case global::CCType.silence:
                    Silence(CCDuration);
                    break;
                case global::CCType.exhaust:
                    Exhaust(CCDuration, CCIntensity);
                    break;
                case global::CCType.stun:
                    Stun(CCDuration);
                    break;
                case global::CCType.isolate:
                    Isolate(CCDuration, CCIntensity);
                    break;
                case global::CCType.detect:
                    Detect(CCDuration);
                    break;
            }
        }
    }

    public static void Slow(float Duration, float Intensity)
    {
        
    }

    public static void Root(float Duration)
    {
        
    }

    public static void Silence(float Duration)
    {
        
    }

    public static void Exhaust(float Duration, float Intensity)
    {
        
    }

    public static void Stun(float Duration)
    {
        
    }

    public static void Isolate(float Duration, float Intensity)
    {
        
    }

    public static void Detect(float Duration)
    {
        
    }

    public void StatUpdate()
    {
        
    }
}
