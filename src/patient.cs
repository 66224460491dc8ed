/*
 * CurrentPatientData carries one patient's fields across the scene change as static strings, while
 * patient is the value type held in lists and written as CSV rows.
 */
using UnityEngine;
using UnityEngine.UI;

public static class CurrentPatientData
{
  public static string name;
  public static string id;
  public static string date;
  public static string eye;
  public static string result;
}

public struct patient
{
  public string name;
  public string id;
  public string date;
  public string eye;
  public string result;

  public patient(string patinetName, string patinetId, string patinetDate, string patinetEye, string patinetResult)
  {
    name = patinetName;
    id = patinetId;
    date = patinetDate;
    eye = patinetEye;
    result = patinetResult;
  }
}
