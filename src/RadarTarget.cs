/*
 * Registers its GameObject with the first Radar found in the scene when it starts. Police and
 * ordinary targets append an arrow and a border sprite to the radar's lists, while a main target
 * becomes the radar's mainTarget and gets the main arrow. RemoveTarget takes the pair out of all
 * three lists together, because the radar matches the lists by index.
 */
using System.Collections.Generic;
using UnityEngine;
public class RadarTarget : MonoBehaviour {
    public Sprite TargetIcon;
    public bool Cops;
    public bool MainTarget;
    [HideInInspector]
    public Radar radar;
    GameObject Arrow_Child;
    GameObject BG_Child;
    [HideInInspector]
    public bool is_added_To_Radar;
    void Start() {
        radar = FindObjectOfType<Radar>();
        AddTarget();
    }
    public void AddTarget() {
        // This reduces to Cops || !MainTarget, so Cops wins when both flags are set.
        if ((Cops || !Cops && !MainTarget)) {
            radar.enemyTargets.Add(gameObject);
            Arrow_Child = Instantiate(radar.arrowPrefab, gameObject.transform.position, Quaternion.identity) as GameObject;
            BG_Child = Instantiate(radar.arrowPrefab, gameObject.transform.position, Quaternion.identity) as GameObject;
            Arrow_Child.transform.localScale = new Vector3(radar.arrowsScale, radar.arrowsScale, radar.arrowsScale);
            BG_Child.transform.localScale = new Vector3(radar.arrowsScale, radar.arrowsScale, radar.arrowsScale);
            Arrow_Child.transform.parent = radar.transform;
            BG_Child.transform.parent = radar.transform;
            radar.target.Add(Arrow_Child);
            radar.borders.Add(BG_Child);
            Arrow_Child.GetComponent<SpriteRenderer>().sprite = TargetIcon;
            BG_Child.GetComponent<SpriteRenderer>().sprite = TargetIcon;
            // This flag stops RemoveTarget from running twice. AddTarget has no such check, so a
            // second call adds another pair.
            is_added_To_Radar = true;
        } else if (MainTarget) {
            radar.mainTarget = gameObject;
            radar.createMainArrow();
        }
    }
    public void RemoveTarget() {
        if (is_added_To_Radar) {
            radar.target.Remove(Arrow_Child);
            radar.borders.Remove(BG_Child);
            radar.enemyTargets.Remove(gameObject);
            Destroy(Arrow_Child);
            Destroy(BG_Child);
            is_added_To_Radar = false;
        }
    }
}
