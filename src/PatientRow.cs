using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Holds the text fields that BuildPatientList fills for one patient.
/// </summary>
public class PatientRow : MonoBehaviour {

  public Text patient;

  public Text id;

  public Text date;

  public Text eye;

  public Text result;

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}
}
