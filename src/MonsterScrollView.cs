/*
 * Keeps one info tab for each visible combatant not named Player, checking the scene again every
 * frame. Combatants are sorted by DistanceFromPlayer, a tab is created on first sight and
 * destroyed when its combatant leaves the camera, and only the visible combatant at sorted
 * position 1 is given MyTurn. In turn-based mode that combatant also gets a TurnBasedSelector when
 * none exists yet.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Unity.VisualScripting;

public class MonsterScrollView : MonoBehaviour
{
    /// <summary>
    /// Maps each combatant to its tab, so a tab is made only once and can be found again to remove
    /// it.
    /// </summary>
    Dictionary<CombatantGeneric, MonsterInfoTab> monsterInfoTabDict = new Dictionary<CombatantGeneric, MonsterInfoTab>();
    CombatantGeneric[] monsters;
    public MonsterInfoTab monsterInfoTabPrefab;
    public GridLayoutGroup monsterGridLayout;
    
    // Update is called once per frame
    void Update()
    {
        MonsterInfoUpdate();
        
    }

    public void MonsterInfoUpdate(){
        monsters = FindObjectsOfType<CombatantGeneric>();
        

        // Ascending distance, so index 0 holds the nearest combatant.
        System.Array.Sort(monsters, (monster1, monster2) => 
        {
            return monster1.DistanceFromPlayer.CompareTo(monster2.DistanceFromPlayer);
        });
        for (int i = 0; i <monsters.Length; i++)
        {

        CombatantGeneric monster = monsters[i];
        
            if(monster.SeenByCamera && monster.name != "Player")
            {
                if(!monsterInfoTabDict.ContainsKey(monster))
                {
                    MonsterInfoTab newTab = Instantiate(monsterInfoTabPrefab, monsterGridLayout.transform);
                    monsterInfoTabDict.Add(monster, newTab);
                    newTab.SetMonster(monster);
                }
                // An index past the end moves the tab to the last position, and visiting
                // combatants nearest first leaves the tabs in distance order.
                monsterInfoTabDict[monster].transform.SetSiblingIndex(monsters.Length);

                // Only sorted position 1, the second nearest, gets the turn; other visible
                // combatants are set false, and ones outside the camera keep their old MyTurn.
                if(i==1){
                    if(monster.SeenByCamera){
                        monster.MyTurn = true;
                        if(GameMgr.GameMode == GameMode.TurnBase && TurnBasedSelector.SingleInstance == null)
                        {
                            // Added only while TurnBasedSelector.SingleInstance is null.
                            monster.AddComponent<TurnBasedSelector>();
                        }
                    }else{
                        monster.MyTurn = false;
                    }

                }else{
                    monster.MyTurn = false;
                }
            }
            else if (monsterInfoTabDict.ContainsKey(monster))
            {
                Destroy(monsterInfoTabDict[monster].gameObject);
                monsterInfoTabDict.Remove(monster);
            }

            
        }

        monsterGridLayout.enabled = true;
    }
}
