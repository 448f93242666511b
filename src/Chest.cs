/*
 * Combination chest with eight digits: ChangeNumber and SetNumber queue a ChestRoulette that turns
 * one wheel's transform over RouletteDuration, and UpdateRoulettes writes the new digit into
 * currentCode when the turn ends (SetNumber also writes it at once). Update joins the digits with
 * ConcatNumbers and, when they equal Code, opens the lid by slerping DoorTransform to OpenRotation
 * over OpenDuration. Instance is set in Awake so buttons and candles can reach the chest; all
 * digits start at 6.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Chest : MonoBehaviour 
{
    public int Code = 12102006;
    public float OpenDuration = 1.0f;
    public float RouletteDuration = 1.0f;
    public Transform DoorTransform;
    public Vector3 OpenRotation;
    public Transform[] RoulettesTransforms;

    public int[] currentCode;
    public static Chest Instance;

    /// <summary>
    /// One digit is 36 degrees about the wheel's X axis, so ten steps make a full turn.
    /// </summary>
    Quaternion diffAngleP = Quaternion.Euler(36.0f, 0.0f, 0.0f);
    Quaternion diffAngleM = Quaternion.Euler(-36.0f, 0.0f, 0.0f);

    List<ChestRoulette> roulettes = new List<ChestRoulette>();

    float timer;
    bool open;

    Quaternion rot0;
    Quaternion rotF;

    /// <summary>
    /// Animation record for one wheel; at most one exists per index, because both entry points
    /// return early while that index is turning.
    /// </summary>
    public class ChestRoulette
    {
        public Transform transform;
        
        public Quaternion rot0;
        public Quaternion rotF;
        public float timer;

        public int index;
        public int prevNumber;
        public int newNumber;

        public AudioSource audioSource;
    }

    void Awake()
    {
        Instance = this;
    }

	void Start () 
    {
        currentCode = new int[8];
        for (int i = 0; i < currentCode.Length; i++)
        {
            currentCode[i] = 6;
        }

        rot0 = DoorTransform.rotation;
        rotF = Quaternion.Euler(OpenRotation);
    }

    void UpdateRoulettes()
    {
        ChestRoulette current = null;
        foreach (ChestRoulette roulette in roulettes)
        {
            roulette.timer += Time.deltaTime;

            // Unity's Slerp clamps its factor, so a finished wheel that lingers in the list stays
            // at rotF.
            roulette.transform.rotation = Quaternion.Slerp(roulette.rot0, roulette.rotF, roulette.timer / RouletteDuration);

            if (roulette.timer >= RouletteDuration)
            {
                current = roulette;
                currentCode[roulette.index] = roulette.newNumber;
                roulette.audioSource.Stop();
            }
        }

        // Only the last finished roulette is removed per frame, after the loop so the list is not
        // changed while it is enumerated; any others finish on later frames.
        if (current != null)
        {
            roulettes.Remove(current);
        }
    }

    void Update () 
    {
        // Once open is set it is never cleared, so later wheel changes do not close the lid.
        if (!open && ConcatNumbers(currentCode) == Code)
        {
            open = true;
        }

        if (open)
        {
            timer += Time.deltaTime;
            DoorTransform.rotation = Quaternion.Slerp(rot0, rotF, timer / OpenDuration);
        }

        UpdateRoulettes();
    }

    public void ChangeNumber(int _index, int _direction)
    {
        foreach (ChestRoulette roulette in roulettes)
        {
            if (roulette.index == _index) return;
        }

        // Digits wrap: 9 + 1 gives 0 and 0 - 1 gives 9.
        int targetNumber = currentCode[_index] + _direction;
        if (targetNumber < 0)
        {
            targetNumber = 9;
        }
        else if (targetNumber > 9)
        {
            targetNumber = 0;
        }

        ChestRoulette newRoulette = new ChestRoulette();
        newRoulette.transform = RoulettesTransforms[_index];
        newRoulette.timer = 0.0f;
        newRoulette.rot0 = newRoulette.transform.rotation;
        newRoulette.rotF = newRoulette.rot0 * ((_direction > 0) ? diffAngleP : diffAngleM);
        newRoulette.index = _index;

        newRoulette.prevNumber = currentCode[_index];
        newRoulette.newNumber = targetNumber;

        newRoulette.audioSource = newRoulette.transform.GetComponent<AudioSource>();

        roulettes.Add(newRoulette);
        newRoulette.audioSource.Play();
    }

    public void SetNumber(int _index, int _value)
    {
        foreach (ChestRoulette roulette in roulettes)
        {
            if (roulette.index == _index) return;
        }

        int multiplier = 0;
        int curNumber = currentCode[_index];
        // Counts forward steps with wrap: from 6 to 2 it passes 7, 8, 9, 0, 1, 2, so multiplier is
        // 6 and the wheel turns 216 degrees; a value outside 0..9 stops the loop after eleven
        // steps.
        while (curNumber != _value)
        {
            curNumber += 1;
            multiplier++;
            if (curNumber > 9)
            {
                curNumber = 0;
            }

            if (multiplier > 10)
            {
                Debug.Log("ERROR - INFINITE LOOP");
                break;
            }
        }

        currentCode[_index] = _value;

        int targetNumber = currentCode[_index];
        if (targetNumber < 0)
        {
            targetNumber = 9;
        }
        else if (targetNumber > 9)
        {
            targetNumber = 0;
        }

        ChestRoulette newRoulette = new ChestRoulette();
        newRoulette.transform = RoulettesTransforms[_index];
        newRoulette.timer = 0.0f;
        newRoulette.rot0 = newRoulette.transform.rotation;
        newRoulette.rotF = newRoulette.rot0 *  (Quaternion.Euler(36.0f * multiplier , 0.0f, 0.0f));
        newRoulette.index = _index;

        newRoulette.prevNumber = currentCode[_index];
        newRoulette.newNumber = targetNumber;

        newRoulette.audioSource = newRoulette.transform.GetComponent<AudioSource>();

        roulettes.Add(newRoulette);
        newRoulette.audioSource.Play();
    }

    public static int ConcatNumbers(int[] _numbers)
    {
        int result = 0;
        // Each digit is scaled by ten per remaining position: {1, 2, 3} gives 100 + 20 + 3 = 123;
        // eight digits stay within int range.
        for (int i=0; i<_numbers.Length; i++)
        {
            int val = _numbers[i];
            for (int j=0; j < _numbers.Length-i-1; j++)
                val *= 10;
            result += val;
        }

        return result;
    }
}
