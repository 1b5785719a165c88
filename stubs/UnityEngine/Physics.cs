// Stand-in for Unity's engine: colliders, bodies and wheels on the ground plane y = 0, and ray casts.
using System;
using System.Linq;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled = true;
    }

    public class BoxCollider : Collider
    {
        public Vector3 size = new Vector3(1, 1, 1);
    }

    public class CharacterController : Collider
    {
        public bool isGrounded;

        /// <summary>
        /// Only the ground plane y = 0 stops this motion, while Unity's controller is also stopped
        /// by other colliders.
        /// </summary>
        public void Move(Vector3 motion)
        {
            Vector3 moved = transform.position + motion;
            isGrounded = moved.y <= 0;
            transform.position = new Vector3(moved.x, Math.Max(moved.y, 0), moved.z);
        }
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        /// <summary>
        /// Stored but never read by Move, so the body never spins here, unlike Unity's.
        /// </summary>
        public Vector3 angularVelocity;
        public bool useGravity = true;
        public float mass = 1;

        // Moves by its velocity, falling until its box rests on the ground.
        internal void Move()
        {
            if (useGravity)
            {
                velocity.y -= 9.81f * Time.deltaTime;
            }
            Vector3 moved = transform.position + velocity * Time.deltaTime;
            float floor = GetComponent<BoxCollider>().size.y / 2;
            if (moved.y < floor)
            {
                moved.y = floor;
                velocity.y = 0;
            }
            transform.position = moved;
        }
    }

    public class WheelCollider : Collider
    {
        /// <summary>
        /// Fixed here, while Unity's radius is a settable property.
        /// </summary>
        const float radius = 0.5f;
        public float motorTorque;
        public float brakeTorque;
        /// <summary>
        /// This only turns the pose that GetWorldPose reports; unlike Unity, Roll ignores it, so
        /// the car's motion never turns.
        /// </summary>
        public float steerAngle;
        public float rpm;

        // Pushes the car's body forward by the motor torque and slows it by the brake torque.
        internal void Roll()
        {
            Transform car = transform;
            while (car.parent != null)
            {
                car = car.parent;
            }
            Rigidbody body = car.GetComponent<Rigidbody>();
            Vector3 forward = car.TransformDirection(Vector3.forward);
            float rolling = Vector3.Dot(body.velocity, forward);
            float speed = rolling + motorTorque / radius / body.mass * Time.deltaTime;
            speed = Math.Sign(speed) * Math.Max(Math.Abs(speed) - brakeTorque / radius / body.mass * Time.deltaTime, 0);
            body.velocity += forward * (speed - rolling);
            rpm = speed / (2 * MathF.PI * radius) * 60;
        }

        public void GetWorldPose(out Vector3 pos, out Quaternion quat)
        {
            pos = transform.position;
            quat = transform.rotation * Quaternion.Euler(0, steerAngle, 0);
        }
    }

    public struct Ray
    {
        public Vector3 origin, direction;

        public Ray(Vector3 origin, Vector3 direction)
        {
            this.origin = origin;
            this.direction = direction * (1 / direction.magnitude);
        }
    }

    public struct RaycastHit
    {
        public Transform transform;
    }

    public static class Physics
    {
        // The nearest enabled box that the ray enters within maxDistance; a box the ray starts inside is not hit.
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = new RaycastHit();
            foreach (BoxCollider box in Component.all.OfType<BoxCollider>().Where(b => b.enabled))
            {
                Quaternion back = Quaternion.Inverse(box.transform.rotation);
                float[] o = Axes(back * (ray.origin - box.transform.position)), d = Axes(back * ray.direction), half = Axes(box.size * 0.5f);
                float enter = float.MinValue, exit = float.MaxValue;
                for (int i = 0; i < 3; i++)
                {
                    float a = (-half[i] - o[i]) / d[i], b = (half[i] - o[i]) / d[i];
                    enter = Math.Max(enter, Math.Min(a, b));
                    exit = Math.Min(exit, Math.Max(a, b));
                }
                if (enter > 0 && enter <= exit && enter <= maxDistance)
                {
                    maxDistance = enter;
                    hitInfo.transform = box.transform;
                }
            }
            return hitInfo.transform != null;
        }

        static float[] Axes(Vector3 v) => new[] { v.x, v.y, v.z };
    }
}
