/*
 * A floating tip that lists the resources gained. It hides itself on Awake. SetCroppedRes fills
 * its text from a CropProp delta, and Show activates it, schedules its destruction after showTime
 * seconds and starts Update moving it upward at speed units per second.
 */
using System;
using UnityEngine;

public class CropResTipCtrl : MonoBehaviour {

    public SpriteText cropedRes;

    private bool inited = false;

    private float speed = 30f;

    private float showTime = 3f;

    private void Update() {
        if (inited) {
            transform.Translate(Vector3.up * speed * Time.deltaTime);
        }
    }

    private void Awake() {
        gameObject.SetActiveRecursively(false);
    }

    public void Show() {
        gameObject.SetActiveRecursively(true);
        GameObject.Destroy(gameObject, showTime);
        inited = true;
    }

    /// <summary>
    /// Only positive amounts are appended, in the order food, stone, iron, wood, gold, then
    /// Lordgold when present; a delta with none of these gives empty text.
    /// </summary>
    public void SetCroppedRes(CropProp delta) {
        System.Text.StringBuilder strBuilder = new System.Text.StringBuilder();
        if (delta.ProvideFood > 0) {
            strBuilder.Append(String.Format(I18NManager.Instance.GetProp("crop.delta.3"), delta.ProvideFood));
        }
        if (delta.ProvideStone > 0) {
            strBuilder.Append(String.Format(I18NManager.Instance.GetProp("crop.delta.4"), delta.ProvideStone));
        }
        if (delta.ProvideIron > 0) {
            strBuilder.Append(String.Format(I18NManager.Instance.GetProp("crop.delta.5"), delta.ProvideIron));
        }
        if (delta.ProvideWood > 0) {
            strBuilder.Append(String.Format(I18NManager.Instance.GetProp("crop.delta.6"), delta.ProvideWood));
        }
        if (delta.ProvideGold > 0) {
            strBuilder.Append(String.Format(I18NManager.Instance.GetProp("crop.delta.2"), delta.ProvideGold));
        }
        if (delta.HasLordgold()) {
            strBuilder.Append(String.Format(I18NManager.Instance.GetProp("crop.delta.slave"), delta.Lordgold));
        }

        cropedRes.Text = strBuilder.ToString();
    }
}
