/*
 * Applies the saved sound settings to the effect sources and to whichever of the normal or boss
 * music sources isBoss selects.
 */
using UnityEngine;

public class SoundManager : MonoBehaviour
{
	public static SoundManager Instance = null;

	public AudioSource[] SoundEffects;

	public AudioSource SoundBGM;

    public AudioSource BOSSSoundBGM;

    public bool isBoss = false;

	private void Awake()
	{
		Instance = this;
		SetSoundEnable();
	}

	public void SetSoundEnable()
	{
		for (int i = 0; i < SoundEffects.Length; i++)
		{
			// A stored value of 0 means enabled. A missing key also reads as 0, so sound is on by
			// default.
			SoundEffects[i].enabled = PlayerPrefs.GetInt("EFFECT") == 0;
		}

        // Only one music source is ever enabled; the other is turned off here.
        if (!isBoss)
        {
            BOSSSoundBGM.enabled = false;
            SoundBGM.enabled = (PlayerPrefs.GetInt("MUSIC") == 0);
        }
        else
        {
            SoundBGM.enabled = false;
            BOSSSoundBGM.enabled = (PlayerPrefs.GetInt("MUSIC") == 0);
        }
	}

    public void setBossMusic(bool value)
    {
        isBoss = value;
        SetSoundEnable();
    }
}
