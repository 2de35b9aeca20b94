/*
 * Shows one monster's stats in a UI tab. Each frame it copies the player's resist and penetration
 * values from PlayerCtrl.PlayerStats, then the assigned combatant's stats, writes them into the
 * text fields as monster-minus-player differences, and fills the HP bar. SetMonster has to run
 * before the first Update, which MonsterScrollView does right after creating the tab; until a
 * monster is set, the text fields stay unchanged. The tab destroys itself once the copied HP
 * reaches 0.
 */
using UnityEngine;
using UnityEngine.UI;

public class MonsterInfoTab : MonoBehaviour
{
    //MonsterPopup
    public Button InfoBtn;
    public GameObject MonsterPopup; 
    GameObject OtherPopup;
    GameObject Player;

    CombatantGeneric PlayerStats;
    public Image HPBar;


    //Monster Basic Stats 
    public int MonsterDmg;
    public int MonsterMaxHP;
    public int MonsterCurHP;

    public int MonsterArmor;
    public int MonsterEMRes;
    public int MonsterBCRes;

    public int MonsterArmorPen;
    public int MonsterEMPen;
    public int MonsterBCPen;

    //Player Basic Stats 
   

    int PlayerArmor;
    int PlayerEMRes;
    int PlayerBCRes;

    int PlayerArmorPen;
    int PlayerEMPen;
    int PlayerBCPen;

    //Text Setter
    public Text DmgTxt;
    public Text HPTxt;
    public Text ArmorTxt;
    public Text EMResTxt;
    public Text BCResTxt;

    public Text ArmorPenTxt;
    public Text EMPenTxt;
    public Text BCPenTxt;
    public Sprite[] MonsterSprite;
    Image MonsterImage;

    // Start is called before the first frame update
    void Start()
    {
        Player = GameObject.Find("Player");
        MonsterImage = InfoBtn.GetComponent<Image>();
    }

    // Update is called once per frame
    void Update()
    {
        // Order matters here: StatUpdate copies the current HP before MonsterHPUpdate uses it, so
        // a tab with a monster is never judged on its inspector values.
        PlayerStatLoad();
        StatUpdate();
        MonsterHPUpdate();
    }
    
    public void SetMonster(CombatantGeneric combatant)
    {
        monster = combatant;
    }
    public void MonsterPopupOpenClose()
    {
         // GameObject.Find returns only an active object, so this hides whichever InfoPopup is
         // open before toggling this tab's popup.
         OtherPopup = GameObject.Find("InfoPopup");
        if(OtherPopup!= null && OtherPopup!=MonsterPopup){
            OtherPopup.SetActive(false);
        }

        if(MonsterPopup.activeSelf)
        {
            MonsterPopup.SetActive(false);
        }
        else{
            MonsterPopup.SetActive(true);
            
        }
    }

    // Load Player Stat
    public void PlayerStatLoad()
    {
        PlayerArmor = PlayerCtrl.PlayerStats.Armor;
        PlayerBCRes = PlayerCtrl.PlayerStats.BCRes;
        PlayerEMRes = PlayerCtrl.PlayerStats.EMRes;

        PlayerArmorPen = PlayerCtrl.PlayerStats.ArmorPen;
        PlayerEMPen = PlayerCtrl.PlayerStats.EMPen;
        PlayerBCPen = PlayerCtrl.PlayerStats.BCPen;
    }
    CombatantGeneric monster;
    public void StatUpdate()
    {

        if(monster!= null){
        MonsterDmg = monster.Dmg;
        MonsterMaxHP = monster.MaxHP;
        MonsterCurHP = monster.CurHP;

        MonsterArmor = monster.Armor;
        MonsterEMRes = monster.EMRes;
        MonsterBCRes = monster.BCRes;

        MonsterArmorPen = monster.ArmorPen;
        MonsterEMPen = monster.EMPen;
        MonsterBCPen = monster.BCPen;

        DmgTxt.text = "Dmg : " + MonsterDmg;
        HPTxt.text = "Hp : " + "( " + MonsterCurHP + " / "  + MonsterMaxHP + " )";

        // Each line shows the monster's resist minus the player's matching penetration; for
        // example, Armor 30 and ArmorPen 12 print 30 - 12 = 18, and negative results are shown as
        // they are.
        ArmorTxt.text = MonsterArmor +" - "+ PlayerArmorPen +" = "+ (MonsterArmor - PlayerArmorPen);
        EMResTxt.text = MonsterEMRes +" - "+ PlayerEMPen +" = "+ (MonsterEMRes - PlayerEMPen);
        BCResTxt.text = MonsterBCRes +" - "+ PlayerBCPen +" = "+ (MonsterBCRes - PlayerBCPen);

        // The reverse pairing: monster penetration minus the player's matching resist.
        ArmorPenTxt.text = MonsterArmorPen +" - "+ PlayerArmor +" = "+ (MonsterArmorPen - PlayerArmor);
        EMPenTxt.text = MonsterEMPen +" - "+ PlayerEMRes +" = "+ (MonsterEMPen - PlayerEMRes);
        BCPenTxt.text = MonsterBCPen +" - "+ PlayerBCRes +" = "+ (MonsterBCPen - PlayerBCRes);

        // WhichImage is treated as 1-based, so a value of 1 selects MonsterSprite[0].
        MonsterImage.sprite = MonsterSprite[monster.WhichImage -1];
        }

        
    }

    public void MonsterHPUpdate()
    {
        // HP is cast to float before dividing, so 25 of 100 fills 0.25 rather than 0.
        HPBar.fillAmount = (float)MonsterCurHP / MonsterMaxHP;

        if(MonsterCurHP <= 0){
            // This removes the tab's own object, not the monster.
            Destroy(this.gameObject);
        }

    }
}
