// A plain stand-in for the Unity engine: its UI components and events.
namespace UnityEngine.Events
{
  public delegate void UnityAction();

  public delegate void UnityAction<T0>(T0 arg0);

  public class UnityEventBase
  {
  }

  public class UnityEvent : UnityEventBase
  {
    UnityAction calls;

    public void AddListener(UnityAction call)
    {
      calls += call;
    }

    public void Invoke()
    {
      calls?.Invoke();
    }
  }

  public class UnityEvent<T0> : UnityEventBase
  {
    UnityAction<T0> calls;

    public void AddListener(UnityAction<T0> call)
    {
      calls += call;
    }

    public void Invoke(T0 arg0)
    {
      calls?.Invoke(arg0);
    }
  }
}

namespace UnityEngine.UI
{
  using UnityEngine.Events;

  public class Text : MonoBehaviour
  {
    public string text = "";
  }

  public class InputField : MonoBehaviour
  {
    public string text = "";
  }

  public class Toggle : MonoBehaviour
  {
    /// <summary>
    /// Setting isOn fires no onValueChanged here, unlike Unity's Toggle.
    /// </summary>
    public bool isOn;
  }

  public class Slider : MonoBehaviour
  {
    float current;
    public UnityEvent<float> onValueChanged = new UnityEvent<float>();

    /// <summary>
    /// Unlike Unity's Slider, this one has no minValue or maxValue, so any value is kept as set.
    /// </summary>
    public float value
    {
      get { return current; }
      set
      {
        if (current != value)
        {
          current = value;
          onValueChanged.Invoke(value);
        }
      }
    }
  }

  public class Button : MonoBehaviour
  {
    public bool interactable = true;
    public UnityEvent onClick = new UnityEvent();

    // A click, as Unity's pointer gives it: a button that is not interactable does nothing.
    public void Click()
    {
      if (interactable)
      {
        onClick.Invoke();
      }
    }
  }
}
