using UnityEngine;

public class ProjectileParent : MonoBehaviour
{
    public static ProjectileParent Instance;
    static SkillGeneric[] MonsterSkills;
    
    private void Awake() {
        if(Instance == null){
            Instance = this;
        }else{
            Destroy(gameObject);
        }
    }
    void Update()
    {
        MonsterSkills = FindObjectsOfType<SkillGeneric>();
    }
    public void DestroyProjectiles(){
        foreach(var child in MonsterSkills){
            if(child != null && child.gameObject.transform.parent == this.gameObject.transform){
                Destroy(child.gameObject);
            }
        }
    }
}
