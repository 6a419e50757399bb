/*
 * ScriptableObject asset that pairs each screen type with its prefab and holds a separate HUD
 * prefab.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class ScreenData {
    public EScreenType screenType;
    public GameObject screenPrefab;
}

[CreateAssetMenu(fileName = "ScreensSettings", menuName = "Create screens settings")]
public class ScreensSettings : ScriptableObject {

    public GameObject hudPrefab;
    public List<ScreenData> screensPrefabs;

}
