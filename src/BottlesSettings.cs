/*
 * Holds bottle definitions in two lists, regular and premium, with lookups by bottle type.
 * List.Find returns the first match in list order, so a duplicated type resolves to its earliest
 * entry.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class BottleData {
    public EBottleType bottleType;
    public GameObject bottlePrefab;
    public EBottleGroupType groupType;
    public bool isInstagram;
}

[CreateAssetMenu(fileName = "BottlesSettings", menuName = "Create bottles settings")]
public class BottlesSettings : ScriptableObject {
    public List<BottleData> bottleList;
    public List<BottleData> premiumBottleList;

    public BottleData GetBottleData(EBottleType type) {
        var bottleData = bottleList.Find(x => x.bottleType == type);
        // The premium list is searched only when the regular list has no match; null comes back if
        // neither list has the type.
        if (bottleData == null) {
            bottleData = premiumBottleList.Find(x => x.bottleType == type);
        }
        return bottleData;
    }

    public EBottleGroupType GetBottleGroupType(EBottleType type) {
        // Only the regular list is searched, so premium bottle types give Unknown.
        BottleData bottleData = bottleList.Find(x => x.bottleType == type);
        if (bottleData != null) {
            return bottleData.groupType;
        }
        return EBottleGroupType.Unknown;
    }

    public bool IsAllBottleForMoneyUnlocked() {
        // With no ForCurrency entries in the regular list, the loop never runs and the result is
        // true.
        var allBottleForCurrency = bottleList.FindAll(x => x.groupType == EBottleGroupType.ForCurrency);
        foreach (var bottle in allBottleForCurrency) {
            if (!GameData.Instance.IsBottleUnlocked(bottle.bottleType)) {
                return false;
            }
        }
        return true;
    }
}
