/*
 * Holds a RandomRooms asset and start and end indexes, with no behavior of its own.
 */
using UnityEngine;

public class RandomLevelsBuilder : MonoBehaviour {
    public RandomRooms randomRooms;
    public int startIndex = 0;
    public int endIndex = 299;
}
