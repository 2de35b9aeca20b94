/*
 * Fills a score row with a username and a time in seconds, or destroys the row when no record
 * exists.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScoreElement : MonoBehaviour
{
    public Text usernametxt;
    public Text recordtxt;

    public void NewScoreElement(string username, int? record)
    {
        if (record == null)
        {
            Destroy(gameObject);
            return;
        }
        else
        {
            usernametxt.text = username;
            // 3725 seconds shows as 1h 2m 5s.
            recordtxt.text = (record / 3600).ToString() + "h " + (record / 60 % 60).ToString() + "m " + (record % 60).ToString() + "s";
        }
    }
}
