/*
 * Toggles a character info popup open or closed through a public method. It first hides any other
 * active object named InfoPopup, so two such panels are not shown together.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using TMPro;
using System;
using Random = UnityEngine.Random;

public class CharacterInfoTab : MonoBehaviour
{
    public GameObject CharacterPopup;

    private GameObject OtherPopup;

    public bool shown;


    // Start is called before the first frame update
    void Start()
    {
        shown = false;
        OtherPopup = GameObject.Find("InfoPopup");

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void CharacterInfoPopUpOpenClose()
    {
        // Looked up again on every call because GameObject.Find returns only active objects, and
        // the popup's state changes between calls.
        OtherPopup = GameObject.Find("InfoPopup");

        if (OtherPopup != null && OtherPopup != CharacterPopup)
        {
            OtherPopup.SetActive(false);
        }

        if (CharacterPopup.activeSelf)
        {
            CharacterPopup.SetActive(false);
        }
        else
        {
            CharacterPopup.SetActive(true);
        }
    }

}
