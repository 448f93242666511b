/*
 * Each frame, writes PowerManagementRef's CpuLevel and GpuLevel, separated by a space, into the
 * Text component on the same GameObject.
 */
using UnityEngine;
using UnityEngine.UI;

public class CpuGpuLevels : MonoBehaviour
{

    public PowerManagement PowerManagementRef;

    Text myText;

    // Use this for initialization
    void Start()
    {
        myText = GetComponent<Text>();
    }

    void Update()
    {
        myText.text = PowerManagementRef.CpuLevel.ToString() + " " + PowerManagementRef.GpuLevel.ToString();  
    }

}
