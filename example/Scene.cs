// The program's start, doing Unity's part: builds the scene, then runs a frame of held input a line and prints the scene.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;

public static class Scene
{
    public static PlayerController player;
    public static CarController car;
    public static Rigidbody crate;

    public static void Main()
    {
        // Build empties the shared component list and held input first, so building again, as each
        // test does, starts with no objects.
        Build();
        for (string line; (line = Console.ReadLine()) != null;)
        {
            Run(line);
            // This prints once for each line, after all of that line's frames.
            Console.WriteLine($"{player.playerState} at {player.transform.position}, holding {(player.hand == null ? "nothing" : player.hand.name + " at " + player.hand.transform.position)}; "
                + $"car at {car.transform.position}, speed {car.GetVehicleSpeed():F2}, rpm {car.GetEngineRPM():F0}, engine {car.IsEngineOn()}, lights {car.IsLightOn()}, handbrake {car.IsHandBrakeOn()}");
        }
    }

    public static void Build()
    {
        Engine.Clear();
        GameObject body = Make("Player", null, Vector3.zero);
        body.AddComponent<CharacterController>();
        player = body.AddComponent<PlayerController>();
        player.playerCamera = Make("Camera", body.transform, new Vector3(0, 1.6f, 0)).AddComponent<Camera>();
        player.playerCollider = Box(body, new Vector3(1, 2, 1));

        GameObject carBody = Make("Car", null, new Vector3(0, 1, 4));
        carBody.AddComponent<Rigidbody>().mass = 1500;
        Box(carBody, new Vector3(2, 2, 4));
        car = carBody.AddComponent<CarController>();
        car.seat = Make("Seat", carBody.transform, new Vector3(-0.5f, 0, 0));
        car.steeringWheel = Make("SteeringWheel", carBody.transform, new Vector3(-0.5f, 0.5f, 0.6f));
        // The front axle (z 1.5) only steers and the rear axle (z -1.5) only drives; all four
        // wheels brake.
        car.axleInfos = new List<AxleInfo> { Axle(carBody, 1.5f, false, true), Axle(carBody, -1.5f, true, false) };
        car.maxMotorTorque = 400;
        car.maxBrakeTorque = 1500;
        car.maxSteeringAngle = 30;
        car.maxSteeringWheelRotation = 90;

        GameObject crateBody = Make("Crate", null, new Vector3(3, 0.5f, 0));
        crate = crateBody.AddComponent<Rigidbody>();
        Box(crateBody, new Vector3(1, 1, 1));
    }

    // Holds the line's list for its frame, or for N frames where it ends in *N.
    public static void Run(string line)
    {
        string[] parts = line.Split('*');
        // Items are name or name=value, split on commas. A bare name is held at 1, so "Sideward=1,
        // LeftShift" holds both at 1. A repeated name throws.
        Dictionary<string, float> held = parts[0].Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries)
            .Select(item => item.Split('='))
            .ToDictionary(pair => pair[0].Trim(), pair => pair.Length > 1 ? float.Parse(pair[1], CultureInfo.InvariantCulture) : 1);
        // The number after * is the frame count, so "*50" holds nothing for 50 frames. A count of
        // 0 or less runs no frame.
        for (int frames = parts.Length > 1 ? int.Parse(parts[1]) : 1; frames > 0; frames--)
        {
            Engine.Frame(held);
        }
    }

    static GameObject Make(string name, Transform parent, Vector3 localPosition)
    {
        GameObject made = new GameObject(name);
        // The parent is set before localPosition, so the offset is measured from the parent.
        made.transform.SetParent(parent);
        made.transform.localPosition = localPosition;
        return made;
    }

    static BoxCollider Box(GameObject owner, Vector3 size)
    {
        BoxCollider box = owner.AddComponent<BoxCollider>();
        box.size = size;
        return box;
    }

    static AxleInfo Axle(GameObject carBody, float z, bool motor, bool steering)
    {
        return new AxleInfo { leftWheel = Wheel(carBody, -1, z), rightWheel = Wheel(carBody, 1, z), motor = motor, steering = steering, brake = true };
    }

    static WheelCollider Wheel(GameObject carBody, float x, float z)
    {
        GameObject wheel = Make("Wheel", carBody.transform, new Vector3(x, -0.5f, z));
        // The mesh is the wheel's first child, which is what GetChild(0) finds.
        Make("WheelMesh", wheel.transform, Vector3.zero);
        return wheel.AddComponent<WheelCollider>();
    }
}
