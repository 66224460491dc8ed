// A plain stand-in for the Unity engine: objects, components, the scene and its player loop.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine
{
  public class Object
  {
    public static GameObject Instantiate(GameObject original, Transform parent)
    {
      var map = new Dictionary<object, object>();
      GameObject clone = Copy(original, parent, map);
      foreach (Component c in map.Values.OfType<Component>())
      {
        foreach (FieldInfo f in c.GetType().GetFields())
        {
          object v = f.GetValue(c);
          if (v is UnityEventBase)
          {
            f.SetValue(c, Activator.CreateInstance(v.GetType()));
          }
          else if (v != null && map.ContainsKey(v))
          {
            f.SetValue(c, map[v]);
          }
        }
      }
      return clone;
    }

    static GameObject Copy(GameObject original, Transform parent, Dictionary<object, object> map)
    {
      var clone = new GameObject(original.name);
      clone.SetActive(original.activeSelf);
      clone.transform.parent = parent;
      clone.transform.localPosition = original.transform.localPosition;
      map[original] = clone;
      map[original.transform] = clone.transform;
      foreach (Component c in original.components)
      {
        var copy = (Component)c.MemberwiseClone();
        copy.gameObject = clone;
        clone.components.Add(copy);
        map[c] = copy;
        if (copy is MonoBehaviour b)
        {
          b.started = false;
        }
      }
      foreach (Transform child in original.transform.children.ToList())
      {
        Copy(child.gameObject, clone.transform, map);
      }
      return clone;
    }

    /// <summary>
    /// Unlike Unity, which destroys at the end of the frame and also removes components passed to
    /// it, this stub unhooks a GameObject from the scene at once and ignores anything else.
    /// </summary>
    public static void Destroy(Object obj)
    {
      if (obj is GameObject g)
      {
        g.transform.parent = null;
        Player.roots.Remove(g);
      }
    }
  }

  public class GameObject : Object
  {
    public string name;
    public Transform transform;
    public List<Component> components = new List<Component>();
    public bool activeSelf { get; private set; } = true;

    public GameObject(string name)
    {
      this.name = name;
      transform = new Transform();
      transform.gameObject = this;
      Player.roots.Add(this);
    }

    public bool activeInHierarchy
    {
      get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
    }

    /// <summary>
    /// Unity's SetActive also calls OnEnable or OnDisable; this stub only sets the flag.
    /// </summary>
    public void SetActive(bool value)
    {
      activeSelf = value;
    }

    /// <summary>
    /// Unity runs a new script's Awake and OnEnable inside AddComponent; this stub calls neither,
    /// and only Player.Frame later gives it Start.
    /// </summary>
    public Component AddComponent(Type type)
    {
      var c = (Component)Activator.CreateInstance(type);
      c.gameObject = this;
      components.Add(c);
      return c;
    }

    public T AddComponent<T>() where T : Component
    {
      return (T)AddComponent(typeof(T));
    }

    public T GetComponent<T>()
    {
      return components.OfType<T>().FirstOrDefault();
    }

    public static GameObject Find(string name)
    {
      return Player.All().FirstOrDefault(g => g.name == name && g.activeInHierarchy);
    }
  }

  public class Component : Object
  {
    public GameObject gameObject { get; internal set; }

    public Transform transform
    {
      get { return gameObject.transform; }
    }

    public T GetComponent<T>()
    {
      return gameObject.GetComponent<T>();
    }
  }

  public class Transform : Component
  {
    Transform parentTransform;
    public List<Transform> children = new List<Transform>();
    public Vector3 localPosition;

    public Transform parent
    {
      get { return parentTransform; }
      set
      {
        if (parentTransform == null)
        {
          Player.roots.Remove(gameObject);
        }
        else
        {
          parentTransform.children.Remove(this);
        }
        parentTransform = value;
        if (value == null)
        {
          Player.roots.Add(gameObject);
        }
        else
        {
          value.children.Add(this);
        }
      }
    }

    /// <summary>
    /// Unlike Unity's, which also applies parent rotation and scale, this position only adds up the
    /// parents' local positions.
    /// </summary>
    public Vector3 position
    {
      get { return parent == null ? localPosition : parent.position + localPosition; }
      set { localPosition = parent == null ? value : value - parent.position; }
    }
  }

  public class MonoBehaviour : Component
  {
    internal bool started;
  }

  // Not a Unity API: the player that the host drives, holding the scene's root objects and running its frames.
  public static class Player
  {
    public static Dictionary<string, Action> scenes = new Dictionary<string, Action>();
    public static List<GameObject> roots = new List<GameObject>();
    public static HashSet<KeyCode> pressed = new HashSet<KeyCode>();
    public static bool quit;
    internal static string load;
    static Stopwatch watch = new Stopwatch();

    public static void Start(string scene)
    {
      PlayerPrefs.Load();
      quit = false;
      load = scene;
      LoadScene();
      watch.Restart();
    }

    // Runs one frame; true when a scene was loaded at its end.
    public static bool Frame()
    {
      Time.deltaTime = (float)watch.Elapsed.TotalSeconds;
      watch.Restart();
      List<MonoBehaviour> fresh;
      while ((fresh = Behaviours().Where(b => !b.started).ToList()).Count > 0)
      {
        foreach (MonoBehaviour b in fresh)
        {
          b.started = b.gameObject.activeInHierarchy;
          Call(b, "Start");
        }
      }
      foreach (MonoBehaviour b in Behaviours())
      {
        Call(b, "Update");
      }
      pressed.Clear();
      return LoadScene();
    }

    public static IEnumerable<GameObject> All()
    {
      return roots.ToList().SelectMany(Tree);
    }

    static IEnumerable<GameObject> Tree(GameObject g)
    {
      return new[] { g }.Concat(g.transform.children.ToList().SelectMany(c => Tree(c.gameObject)));
    }

    static List<MonoBehaviour> Behaviours()
    {
      return All().Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList();
    }

    static void Call(MonoBehaviour b, string method)
    {
      if (!b.gameObject.activeInHierarchy)
      {
        return;
      }
      try
      {
        b.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(b, null);
      }
      catch (TargetInvocationException e)
      {
        Console.Error.WriteLine(e.InnerException);
      }
    }

    static bool LoadScene()
    {
      if (load == null)
      {
        return false;
      }
      roots.Clear();
      string name = load;
      load = null;
      scenes[name]();
      return true;
    }
  }
}

namespace UnityEngine.SceneManagement
{
  public static class SceneManager
  {
    public static void LoadScene(string sceneName)
    {
      Player.load = sceneName;
    }
  }
}
