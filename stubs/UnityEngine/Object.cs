// Stand-in for the Unity engine: objects, components and transforms, only as far as the game's scripts use them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name;
        internal bool marked;

        public static Object FindObjectOfType(Type type)
        {
            return Player.objects.SelectMany(o => o.components).FirstOrDefault(c => !c.marked && type.IsInstanceOfType(c));
        }

        public static void Destroy(Object obj)
        {
            obj.marked = true;
            Player.doomed.Add(obj);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            Player.kept.Add(target as GameObject ?? ((Component)target).gameObject);
        }

        /// <summary>
        /// Copies only the object's own components with its local position, rotation and scale.
        /// Unity's Instantiate also clones the children and honours worldPositionStays, which this
        /// stub ignores.
        /// </summary>
        public static GameObject Instantiate(GameObject original, Transform parent, bool worldPositionStays)
        {
            GameObject copy = new GameObject(original.name + "(Clone)");
            copy.tag = original.tag;
            copy.transform.localPosition = original.transform.localPosition;
            copy.transform.localEulerAngles = original.transform.localEulerAngles;
            copy.transform.localScale = original.transform.localScale;
            copy.transform.SetParent(parent);
            foreach (Component component in original.components.Where(c => !(c is Transform)))
            {
                copy.Add(component.Copy());
            }
            return copy;
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        public string tag = "Untagged";
        public Transform transform { get; }

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Player.objects.Add(this);
        }

        public T AddComponent<T>() where T : Component, new()
        {
            return (T)Add(new T());
        }

        internal Component Add(Component component)
        {
            component.gameObject = this;
            components.Add(component);
            Player.Send(component, "Awake");
            return component;
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }

        public static GameObject Find(string name)
        {
            // Matches whole names only, whereas Unity also accepts a path such as Group/BallIn and
            // skips inactive objects.
            return Player.objects.FirstOrDefault(o => !o.marked && o.name == name);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        // Like Unity, a script keeps only its public fields in a copy; the engine's own components copy whole.
        internal virtual Component Copy()
        {
            return (Component)MemberwiseClone();
        }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;

        public void StartCoroutine(IEnumerator routine)
        {
            if (routine.MoveNext())
            {
                Player.routines.Add((this, routine));
            }
        }

        internal override Component Copy()
        {
            Component copy = (Component)Activator.CreateInstance(GetType());
            foreach (FieldInfo field in GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
            {
                field.SetValue(copy, field.GetValue(this));
            }
            return copy;
        }
    }

    // Plain stored values: no world matrices, so position and localPosition are one value.
    public class Transform : Component, IEnumerable
    {
        internal readonly List<Transform> children = new List<Transform>();
        public Transform parent { get; private set; }
        public Vector3 localPosition;
        public Vector3 localEulerAngles;
        public Vector3 localScale = new Vector3(1, 1, 1);

        public Vector3 position
        {
            get { return localPosition; }
            set { localPosition = value; }
        }

        public void SetParent(Transform newParent)
        {
            parent?.children.Remove(this);
            parent = newParent;
            newParent?.children.Add(this);
        }

        /// <summary>
        /// Adds the angles to the stored values without wrapping, so z can read -45 here, where
        /// Unity reads localEulerAngles back in the 0 to 360 range.
        /// </summary>
        public void Rotate(float xAngle, float yAngle, float zAngle)
        {
            localEulerAngles += new Vector3(xAngle, yAngle, zAngle);
        }

        public IEnumerator GetEnumerator()
        {
            return children.ToList().GetEnumerator();
        }
    }
}
