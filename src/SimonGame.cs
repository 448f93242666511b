/*
 * Runs a Simon memory game as a four-state machine driven from Update. The sequence plays on the
 * four touch buttons up to the current round, and GiveAnswer checks each press against it. A
 * finished round pauses, then the playback grows by one; a wrong press flashes all buttons and
 * replays the same round. Finishing the last round flashes all buttons repeatedly until the clown
 * screamer fires after winDelayScreamer. Play starts in the answer state, so Sequence[0] is
 * expected before any playback.
 */
using UnityEngine;

public class SimonGame : MonoBehaviour
{
    #region Inspector
    [Space(10)]
    [Header("SimonGame : Settings")]
    [Space(10)]
    public eSIMONTOUCHBUTTON[] Sequence;

    public ActionnableSimonTouch TouchRed;
    public ActionnableSimonTouch TouchBlue;
    public ActionnableSimonTouch TouchYellow;
    public ActionnableSimonTouch TouchGreen;

    public eSIMONTOUCHBUTTON answer;

    #endregion

    #region private var
    eSIMONSTATE state;

    /// <summary>
    /// Index of the last element in the current round; round n plays Sequence[0..n].
    /// </summary>
    int placeInSequence;
    /// <summary>
    /// Position being played back in ShowSequence, or the element expected next in GiveAnswer.
    /// </summary>
    int reader;
    float timer;
    /// <summary>
    /// Set when the whole round was entered correctly; starts WaitForAnswer's pause.
    /// </summary>
    bool answered;

    float timerWin;
    bool ended = false;
    #endregion

    #region public var
    public float TimeBetweenSounds = 0.75f;
    public float winDelayScreamer = 2.5f;
    #endregion




    #region Private methods
    void AnimateButton(eSIMONTOUCHBUTTON _button)
    {
        switch (_button)
        {
            case eSIMONTOUCHBUTTON.eBLUE:

                TouchBlue.AnimateLight(0.25f);
                break;
            case eSIMONTOUCHBUTTON.eRED:
                TouchRed.AnimateLight(0.25f);

                break;
            case eSIMONTOUCHBUTTON.eYELLOW:
                TouchYellow.AnimateLight(0.25f);

                break;
            case eSIMONTOUCHBUTTON.eGREEN:
                TouchGreen.AnimateLight(0.25f);

                break;
            default:
                break;
        }
    }

    void ShowSequence()
    {
        timer += Time.deltaTime;

        if (timer >= TimeBetweenSounds)
        {
            //Montrer la sequence, allumer les bons boutons dans le bon ordre / avec du delai

            AnimateButton(Sequence[reader]);

            // With placeInSequence 2, the buttons for elements 0, 1 and 2 light at
            // TimeBetweenSounds intervals, the first after one interval.
            if (reader < placeInSequence)
            {
                timer = 0;
                reader++;
            }
            else
            {
                //Lancer WaitForAnswer

                answered = false;
                reader = 0;
                timer = 0;

                state = eSIMONSTATE.eWAITFORANSWER;
            }
        }
    }

    void WaitForAnswer()
    {
        if (answered)
        {
            timer += Time.deltaTime;
            if (timer >= 1.5f)
            {
                reader = 0;
                timer = 0;
                state = eSIMONSTATE.eSHOWSEQUENCE;

                // After 1.5 s the next round plays, or the win state starts if the round just
                // finished was the last.
                if (placeInSequence < Sequence.Length - 1)
                {
                    placeInSequence++;
                }
                else
                {            
                    state = eSIMONSTATE.eWIN;
                }
            }
        }
    }

    void Win()
    {
        // Stops counting once past the delay; ended makes the screamer fire only once.
        if (timerWin <= winDelayScreamer)
            timerWin += Time.deltaTime;

        timer += Time.deltaTime;
        if (timer >= 0.5f)
        {
            TouchBlue.AnimateLight(0.25f);
            TouchRed.AnimateLight(0.25f);
            TouchGreen.AnimateLight(0.25f);
            TouchYellow.AnimateLight(0.25f);
            timer = 0;

        }

        if (timerWin > winDelayScreamer && !ended)
        {
            ClownFearSystem.Instance.InitScreamer();
            ended = true;
        }
    }

    void Loose()
    {
        // Flashes all four buttons only on the frame where timer is zero, then replays the
        // unchanged round after 1.5 s.
        if (timer == 0)
        {
            TouchBlue.AnimateLight(0.25f);
            TouchRed.AnimateLight(0.25f);
            TouchGreen.AnimateLight(0.25f);
            TouchYellow.AnimateLight(0.25f);
        }

        timer += Time.deltaTime;
        if (timer >= 1.5f)
        {
            reader = 0;
            timer = 0;
            state = eSIMONSTATE.eSHOWSEQUENCE;
        }
    }
    #endregion

    #region Public methods
    public void GiveAnswer(eSIMONTOUCHBUTTON _answer)
    {
        // Presses in the pause after a completed round are ignored.
        if (state == eSIMONSTATE.eWAITFORANSWER && !answered)
        {
            //Check if the sequence is valid
            if (_answer == Sequence[reader])
            {
                // Reaching the round's last element completes it; otherwise reader moves on to the
                // next expected element.
                if (reader == placeInSequence)
                {
                    answered = true;

                    if (placeInSequence == Sequence.Length)
                    {
                        timer = 0;
                        state = eSIMONSTATE.eWIN;
                    }
                }
                if (reader < placeInSequence)
                {
                    reader++;
                }
            }
            else
            {
                // Any mismatch ends the round at once; placeInSequence is kept, so the same round
                // is replayed.
                state = eSIMONSTATE.eLOOSE;
            }
        }
    }
    #endregion

    #region MonoBehaviour FCT
    void Start () {

        state = eSIMONSTATE.eWAITFORANSWER;
        placeInSequence = 0;
        reader = 0;

        answer = eSIMONTOUCHBUTTON.eBLUE;
	}
    

	// Update is called once per frame
	void Update () {

        switch (state)
        {
            case eSIMONSTATE.eSHOWSEQUENCE:
                ShowSequence();
                break;
            case eSIMONSTATE.eWAITFORANSWER:
                WaitForAnswer();
                break;
            case eSIMONSTATE.eWIN:
                Win();
                break;
            case eSIMONSTATE.eLOOSE:
                Loose();
                break;

            default:
                break;
        }
    }
    #endregion

}
