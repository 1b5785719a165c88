// Stand-in for Unity's engine: objects, their components and transforms, and the frame that calls the scripts.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class GameObject
    {
        public string name;
        public Transform transform;

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform { gameObject = this };
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T { gameObject = this };
            Component.all.Add(component);
            return component;
        }

        /// <summary>
        /// The Transform never enters Component.all, so GetComponent&lt;Transform&gt;() gives null
        /// here, unlike Unity, which returns the object's transform.
        /// </summary>
        public T GetComponent<T>() where T : Component => Component.all.OfType<T>().FirstOrDefault(c => c.gameObject == this);
    }

    public class Component
    {
        internal static readonly List<Component> all = new List<Component>();
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();
    }

    public enum Space { World }

    public class Transform : Component
    {
        internal Transform parent;
        readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.Euler(0, 0, 0);

        public Vector3 position
        {
            get => parent == null ? localPosition : parent.position + parent.rotation * localPosition;
            set => localPosition = parent == null ? value : Quaternion.Inverse(parent.rotation) * (value - parent.position);
        }

        public Quaternion rotation
        {
            get => parent == null ? localRotation : parent.rotation * localRotation;
            set => localRotation = parent == null ? value : Quaternion.Inverse(parent.rotation) * value;
        }

        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
        public Vector3 TransformDirection(Vector3 direction) => rotation * direction;

        // Keeps the world pose, as Unity does.
        public void SetParent(Transform newParent)
        {
            Vector3 worldPosition = position;
            Quaternion worldRotation = rotation;
            parent?.children.Remove(this);
            parent = newParent;
            newParent?.children.Add(this);
            position = worldPosition;
            rotation = worldRotation;
        }

        public void Rotate(float xAngle, float yAngle, float zAngle, Space relativeTo) => rotation = Quaternion.Euler(xAngle, yAngle, zAngle) * rotation;
    }

    public class MonoBehaviour : Component
    {
        internal bool started;
        internal void Call(string method) => GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(this, null);
    }

    public class Camera : Component
    {
        // A field of view of 60 degrees.
        public Ray ScreenPointToRay(Vector3 pos)
        {
            float scale = MathF.Tan(MathF.PI / 6) / Screen.height;
            Vector3 through = new Vector3((2 * pos.x - Screen.width) * scale, (2 * pos.y - Screen.height) * scale, 1);
            // The ray starts at the camera's position here, while Unity starts it on the near
            // clipping plane.
            return new Ray(transform.position, transform.TransformDirection(through));
        }
    }

    // Not Unity's API: the host's frame loop, which the example runs once for each frame of input.
    public static class Engine
    {
        public static void Clear()
        {
            Component.all.Clear();
            Input.Next(new Dictionary<string, float>());
        }

        // Start once, then Update, on every script, found by name as Unity does; then the bodies move.
        public static void Frame(Dictionary<string, float> held)
        {
            Input.Next(held);
            List<MonoBehaviour> scripts = Component.all.OfType<MonoBehaviour>().ToList();
            foreach (MonoBehaviour script in scripts.Where(s => !s.started))
            {
                script.started = true;
                script.Call("Start");
            }
            scripts.ForEach(s => s.Call("Update"));
            Component.all.OfType<WheelCollider>().ToList().ForEach(wheel => wheel.Roll());
            Component.all.OfType<Rigidbody>().ToList().ForEach(body => body.Move());
        }
    }
}
