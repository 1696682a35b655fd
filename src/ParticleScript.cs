/*
 * Animates a pooled particle: each frame it lerps _TintColor and a uniform scale from their start
 * to end values by the elapsed share of lifetime. After lifetime seconds it deactivates and
 * returns itself to CustomPartcicleSystem.AllSmoke.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ParticleScript : MonoBehaviour
{
    public float lifetime;
    public float startSize;
    public float endSize;
    public Color startColor;
    public Color endColor;

    private float StartTime;

    void OnEnable()
    {
        // The clock restarts on each reactivation; past lifetime, Lerp holds the end values.
        StartTime = Time.time;
        StartCoroutine(Die());
    }

    void Update()
    {
        Color col = GetComponent<Renderer>().material.GetColor("_TintColor");
        col = Color.Lerp(startColor, endColor, (Time.time - StartTime) / lifetime);
        GetComponent<Renderer>().material.SetColor("_TintColor", col);
        transform.localScale = Vector3.one * Mathf.Lerp(startSize, endSize, (Time.time - StartTime) / lifetime);
    }

    private IEnumerator Die()
    {
        yield return new WaitForSeconds(lifetime);
        gameObject.SetActive(false);
        CustomPartcicleSystem.AllSmoke.Add(gameObject);
    }
}
