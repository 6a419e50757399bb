/*
 * Serializable record of one level as an array of room indexes, stored as one JSON line.
 */
using UnityEngine;


[System.Serializable]
public class RandomLevel {
    public int[] roomsIndexes;

    public RandomLevel(int[] roomsIndexes) {
        this.roomsIndexes = roomsIndexes;
    }
}
