using UnityEngine;

/// <summary>
/// Moves this marker above the combatant whose turn it is, or off screen below.
/// </summary>
public class MonsterTurnIndicator : MonoBehaviour
{
    CombatantGeneric[] MonsterCombatants;
    // Start is called before the first frame update
    void Start()
    {
        MonsterCombatants = FindObjectsOfType<CombatantGeneric>();
    }

    // Update is called once per frame
    void Update()
    {
        MonsterCombatants = FindObjectsOfType<CombatantGeneric>();
        for (int i = 0; i <MonsterCombatants.Length; i++)
        {

            CombatantGeneric monster = MonsterCombatants[i];
        




            // The first combatant with the turn keeps the marker; with none it ends at (0, -10, 0).
            if(monster.MyTurn && MonsterCombatants!=null && !PlayerCtrl.PlayerTurn)
            {
                // Robots get a higher marker, 2 units up instead of 1.
                if(monster.MonsterType == MonsterType.Robot)
                    transform.position = monster.transform.position + new Vector3(0,2,0);
                else
                    transform.position = monster.transform.position + new Vector3(0,1,0);
                break;
            }
            else{
                transform.position = new Vector3(0,-10,0);
            }
        }
    }
}
