/*
 * Reports whether the app version differs from the one saved in PlayerPrefs, treating a missing
 * saved value as new, and saves the current version when this component is destroyed.
 */
using UnityEngine;

public class VersionChecker : MonoBehaviour 
{
	const string PrefsVersionKey = "MALL_WORLD_LATEST_INSTALLED_VERSION";
	
	public bool IsNewVersion
	{
		get
		{
			if( PlayerPrefs.HasKey( PrefsVersionKey ) )
			{
				if( PlayerPrefs.GetString( PrefsVersionKey ) != Application.version )
				{
					return true;
				}
			}
			else
			{
				return true;
			}
			
			return false;
		}
	}

	void OnDestroy()
	{
		PlayerPrefs.SetString( PrefsVersionKey, Application.version );
		PlayerPrefs.Save();
	}
}
