/*
 * Menu button handlers. Each one saves one weapon name under the nameGun preference key, then
 * reads it back into the field and logs it. PlayerControl reads that key when the player spawns to
 * choose which gun to show.
 */
using UnityEngine;

public class MenuGun : MonoBehaviour
{
    public string nameGun;
    public void SaveDeagle()
    {
        // These names must match the gunDictionary keys in PlayerControl; a saved name with no
        // matching key activates the AK instead.
        nameGun = "Deagle";
        PlayerPrefs.SetString("nameGun", nameGun);
        // Reading the value back returns the one just set, so the log confirms what was stored.
        nameGun = PlayerPrefs.GetString("nameGun");
        Debug.Log(nameGun);
    }
    public void SaveVector()
    {
        nameGun = "Vector";
        PlayerPrefs.SetString("nameGun", nameGun);
        nameGun = PlayerPrefs.GetString("nameGun");
        Debug.Log(nameGun);
    }
    public void SaveAK()
    {
        nameGun = "AK";
        PlayerPrefs.SetString("nameGun", nameGun);
        nameGun = PlayerPrefs.GetString("nameGun");
        Debug.Log(nameGun);
    }
    public void SaveM249()
    {
        nameGun = "M249";
        PlayerPrefs.SetString("nameGun", nameGun);
        nameGun = PlayerPrefs.GetString("nameGun");
        Debug.Log(nameGun);
    }
    public void SaveBarret()
    {
        nameGun = "Barret";
        PlayerPrefs.SetString("nameGun", nameGun);
        nameGun = PlayerPrefs.GetString("nameGun");
        Debug.Log(nameGun);
    }
    public void SaveGrenade()
    {
        nameGun = "Grenade";
        PlayerPrefs.SetString("nameGun", nameGun);
        nameGun = PlayerPrefs.GetString("nameGun");
        Debug.Log(nameGun);
    }
    public void SaveCrossbow()
    {
        nameGun = "Crossbow";
        PlayerPrefs.SetString("nameGun", nameGun);
        nameGun = PlayerPrefs.GetString("nameGun");
        Debug.Log(nameGun);
    }
}
