/*
 * The newest instance wins: each Awake takes over SingleInstance and immediately destroys the
 * previous component, though not its GameObject.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class SelectedSingleton : MonoBehaviour
{
    public static SelectedSingleton SingleInstance;
    public void Awake(){
        if(SingleInstance == null){
            SingleInstance = this;
        }
        else{
            var oldSelected = SingleInstance;
            SingleInstance = this;
            DestroyImmediate(oldSelected);
        }
    }
    void Start(){

    }
    void Update(){

    }
}
