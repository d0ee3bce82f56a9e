// Stand-in for the Unity engine: objects, components and transforms, with only the members that
// the game's scripts and the example call.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        public virtual string name { get; set; }

        /// <summary>
        /// Unity accepts any Object and applies the rotation; here the rotation is ignored and
        /// anything but a GameObject throws InvalidCastException.
        /// </summary>
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            var copy = ((GameObject)original).Clone();
            copy.name = original.name + "(Clone)";
            copy.transform.position = position;
            foreach (var script in Engine.Scripts(copy.transform.Tree().Select(t => t.gameObject)))
            {
                Engine.Awake(script);
            }
            return copy;
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        private bool active = true;

        /// <summary>
        /// Puts the object in the scene; a RectTransform among the types becomes its transform.
        /// </summary>
        public GameObject(string name, params Type[] types)
        {
            this.name = name;
            Engine.scene.Add(this);
            Attach(types.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform());
            foreach (var type in types.Where(t => t != typeof(RectTransform)))
            {
                AddComponent(type);
            }
        }

        public Transform transform => (Transform)components[0];
        public bool activeSelf => active;
        public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public static GameObject Find(string name)
        {
            return Engine.scene.FirstOrDefault(g => g.name == name && g.activeInHierarchy);
        }

        /// <summary>
        /// Only sets the flag; Unity would also send Awake and OnEnable to scripts on an object
        /// that becomes active, while here a script never awoken stays unawoken.
        /// </summary>
        public void SetActive(bool value)
        {
            active = value;
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        private Component AddComponent(Type type)
        {
            var component = Attach((Component)Activator.CreateInstance(type));
            if (component is MonoBehaviour script && !Engine.building && activeInHierarchy)
            {
                Engine.Awake(script);
            }
            return component;
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }

        private Component Attach(Component component)
        {
            component.gameObject = this;
            components.Add(component);
            return component;
        }

        internal GameObject Clone()
        {
            var copy = new GameObject(name) { active = active };
            copy.components.Clear();
            foreach (var component in components)
            {
                copy.Attach(component.Copy());
            }
            foreach (var child in transform.children)
            {
                child.gameObject.Clone().transform.SetParent(copy.transform);
            }
            return copy;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;

        public override string name
        {
            get => gameObject.name;
            set => gameObject.name = value;
        }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        /// <summary>
        /// A shallow copy, so a copied script's fields still point into the original tree; Unity's
        /// Instantiate redirects references inside the cloned hierarchy to the clones.
        /// </summary>
        internal virtual Component Copy()
        {
            return (Component)MemberwiseClone();
        }
    }

    public class Transform : Component
    {
        public Vector3 position;
        public Vector3 localScale = new Vector3(1, 1, 1);
        public Vector3 localEulerAngles;
        public Vector3 eulerAngles;
        public Transform parent { get; private set; }
        internal List<Transform> children = new List<Transform>();

        /// <summary>
        /// The direct child of that name, shown or not.
        /// </summary>
        public Transform Find(string name)
        {
            return children.FirstOrDefault(c => c.name == name);
        }

        public void SetParent(Transform newParent)
        {
            parent?.children.Remove(this);
            parent = newParent;
            newParent?.children.Add(this);
        }

        internal IEnumerable<Transform> Tree()
        {
            return children.SelectMany(c => c.Tree()).Prepend(this);
        }

        internal override Component Copy()
        {
            var copy = (Transform)base.Copy();
            copy.parent = null;
            copy.children = new List<Transform>();
            return copy;
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 anchoredPosition;
    }

    public class MonoBehaviour : Component
    {
        internal bool awoken;
        internal bool started;
    }
}
