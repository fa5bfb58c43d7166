/*
 * First-launch consent panel that hides itself once the player has accepted. Acceptance needs the
 * hasRead toggle on and is remembered by setting the FirstStart PlayerPrefs key to 1.
 */
using UnityEngine;
using UnityEngine.UI;

public class FirstStart : MonoBehaviour
{
    public Toggle hasRead;

    void Start()
    {
        // Any nonzero stored value means consent was already given.
        if (PlayerPrefs.GetInt("FirstStart", 0) != 0)
        {
            gameObject.SetActive(false);
        }
    }
    public void FirstStartGame()
    {
        if (hasRead.isOn)
        {
            gameObject.SetActive(false);
            PlayerPrefs.SetInt("FirstStart", 1);
        }
    }

    public void yhxy()
    {
        VELMENEX.APP.Api.UserAgreement();
    }
    public void yszc()
    {
        VELMENEX.APP.Api.PrivacyPolicy();
    }
}
