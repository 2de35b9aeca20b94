/// <summary>
/// Enums for jump phase, combatant life state, monster kind, damage type and CCType.
/// </summary>
public enum JumpState { JumpReady, JumpCharge, Jumping };
public enum CombatantState { Alive, Dead };
public enum MonsterType { Slime, Zombie, Robot, Drone };
public enum DmgType { True, Phy, EM, BC };
public enum CCType { slow, root, silence, exhaust, stun, isolate, detect };
