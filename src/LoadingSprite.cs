/*
 * Eases a fill Image from empty to full and back again over Period seconds each way, and flips the
 * fill direction at each turn.
 */
using UnityEngine;
using UnityEngine.UI;

public class LoadingSprite : MonoBehaviour {
    public float Period = 1.0f;
    private float sign = 1f;

    private AnimationCurve curve;
    private float timer;

    private Image myImage;

    // Use this for initialization
    void Start () {

        myImage = GetComponent<Image>();

        curve = AnimationCurve.EaseInOut(0, 0, 1, 1);
    }

    // Update is called once per frame
    void Update () {
        timer += Time.deltaTime * sign;

        myImage.fillAmount = curve.Evaluate(timer / Period);

        // At either end the timer is clamped and its sign reversed, so with Period 1 a full
        // empty-full-empty cycle takes 2 seconds.
        if (timer >= Period || timer < 0f)
        {
            myImage.fillClockwise = !myImage.fillClockwise;

            sign *= -1f;

            if (sign > 0f) timer = 0f;
            else timer = Period;
        }
        
    }
}
