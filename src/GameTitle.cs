/*
 * Keeps one shared title object whose DOTween animation is rewound to its start state to show it
 * and replayed from the beginning to hide it.
 */
using UnityEngine;
using DG.Tweening;

public class GameTitle : MonoBehaviour {

    public static GameTitle Instance {
        get;
        private set;
    }

    [SerializeField] private DOTweenAnimation thisAnimation;

    private void Awake() {
        // If several instances exist, the one whose Awake runs last becomes Instance.
        Instance = this;
    }

    public void Show() {
        thisAnimation.DORewind();
    }

    public void Hide() {
        thisAnimation.DORestart(false);
    }

    private void Start() {
        gameObject.SetActive(false);
    }
}
