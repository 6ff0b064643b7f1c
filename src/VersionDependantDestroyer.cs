/*
 * In Awake, destroys its own GameObject depending on whether the current game version appears in
 * m_Versions.
 */
using UnityEngine;

public class VersionDependantDestroyer : MonoBehaviour 
{
	public enum EShowType
	{
		SHOW_IN_SELECTED_VERSIONS,
		DESTROY_IN_SELECTED_VERSIONS
	}
	public EShowType m_ShowType;
	public GameVersionManager.EGameVersions[] m_Versions;

	// Use this for initialization
	void Awake () 
	{
		bool bDestroy = false;
		// Show mode destroys the object unless the version is listed, so an empty list always
		// destroys it; destroy mode removes it only when listed.
		if (m_ShowType == EShowType.SHOW_IN_SELECTED_VERSIONS)
		{
			bDestroy = true;
			for (int i=0;i<m_Versions.Length;i++)
			{
				if (m_Versions[i] == GameVersionManager.Singleton.CurrentGameVersion)
				{
					bDestroy = false;
					break;
				}
			}
		}
		else
		{
			bDestroy = false;
			for (int i=0;i<m_Versions.Length;i++)
			{
				if (m_Versions[i] == GameVersionManager.Singleton.CurrentGameVersion)
				{
					bDestroy = true;
					break;
				}
			}
		}

		if (bDestroy == true)
			Destroy (gameObject);
	}
}
