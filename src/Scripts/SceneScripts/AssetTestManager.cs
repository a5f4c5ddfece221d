/*
 * Hands scene changes by name to the shared scene manager singleton.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class AssetTestManager : MonoBehaviour
{
	public void ChangeScene(string name)
	{
		Singleton<SceneManagerCustom>.instance.ChangeScene(name);
	}
}
