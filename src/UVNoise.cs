/*
 * Steps a renderer's texture offset every frameDelay seconds, adding a steady scroll by
 * smoothScroll to random jitter along uvRand. OnEnable takes the instanced material and starts the
 * coroutine, OnDisable stops it, and OnDestroy destroys the material.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UVNoise : MonoBehaviour {
    [SerializeField]
    private Renderer renderModel;
    private Material mat;
    private Coroutine cr;

    [SerializeField]
    private Vector2 uvRand = new Vector2(0, 1);

    [SerializeField]
    private float frameDelay = 0.32f;

    [SerializeField]
    private Vector2 smoothScroll = new Vector2(0.5f, 0);

    private float smX;
    private float smY;

    private void Start() {

    }

    private void OnEnable() {
        // Renderer.material returns a per-renderer copy, which is why OnDestroy destroys it.
        mat = renderModel.material;
        cr = StartCoroutine(doNoise());
    }

    private void OnDisable() {
        if (cr != null) {
            StopCoroutine(cr);
            cr = null;
        }
    }

    private void OnDestroy() {
        Destroy(mat);
    }

    IEnumerator doNoise() {
        while (true) {
            smX += smoothScroll.x * frameDelay;
            smY += smoothScroll.y * frameDelay;
            // The modulo keeps the scroll inside (-1, 1). Example: smoothScroll.x 0.5 and
            // frameDelay 0.32 step 0.16 per tick, so after 7 ticks 1.12 wraps to 0.12.
            smX = smX % 1;
            smY = smY % 1;
            // One random factor scales the whole uvRand vector, so the jitter always lies along
            // that direction.
            var rnd = uvRand * Random.Range(0f, 1f);
            mat.mainTextureOffset = new Vector2(smX, smY) + rnd;
            // Steps come frameDelay apart, so each step scrolls by frameDelay's worth of smoothScroll.
            yield return new WaitForSeconds(frameDelay);
        }
    }

    private void Update() {

    }
}
