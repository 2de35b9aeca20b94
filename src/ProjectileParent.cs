/*
 * Keeps one ProjectileParent and lets callers destroy every SkillGeneric parented directly to it,
 * using the list gathered in the last Update.
 */
using UnityEngine;

public class ProjectileParent : MonoBehaviour
{
    public static ProjectileParent Instance;
    static SkillGeneric[] Skills;
    
    private void Awake() {
        if(Instance == null){
            Instance = this;
        }else{
            Destroy(gameObject);
        }
    }
    void Update()
    {
        Skills = FindObjectsOfType<SkillGeneric>();
    }
    public void DestroyProjectiles(){
        foreach(var child in Skills){
            // Skips entries already destroyed; deeper descendants stay.
            if(child != null && child.gameObject.transform.parent == this.gameObject.transform){
                Destroy(child.gameObject);
            }
        }
    }
}
