/*
 * Keeps drive inputs in fields and applies them to WheelColliders every frame. Accelerate, Brake
 * and Steer only scale a strength by their maximums and store the result; Update then copies these
 * values to each axle flagged for motor, brake or steering, and an engaged handbrake replaces the
 * brake value with maxBrakeTorque. Update also averages all wheel rpm, moves each wheel mesh to
 * its collider's pose, and turns the steering wheel in proportion to the steering angle. The
 * engine and light flags are only stored and returned by their getters.
 */
using System.Collections.Generic;
using UnityEngine;


/// <summary>
/// One pair of wheels; its flags choose which of the stored torques and the steering angle Update
/// writes to it.
/// </summary>
[System.Serializable]
public class AxleInfo{
    public WheelCollider leftWheel;
    public WheelCollider rightWheel;
    public bool motor;
    public bool steering;
    public bool brake;
}

public class CarController : MonoBehaviour
{
    
    public GameObject seat;
    public List<AxleInfo> axleInfos;
    public float maxMotorTorque;
    public float maxBrakeTorque;
    public float maxSteeringAngle;
    public float maxSteeringWheelRotation;

    /// <summary>
    /// Set by Accelerate, Brake and Steer, and applied again every Update until the next call
    /// changes them.
    /// </summary>
    public float motorTorque;
    public float brakeTorque;
    public float steerAngle;

    public float rpm;
    public bool handBrakeOn;
    public bool engineOn;
    public bool lightOn;

    public GameObject steeringWheel;

    private void Start()
    {
        
    }

    // Update is called once per frame
    private void Update()
    {
        // Reset before summing, because it is rebuilt as an average every frame.
        rpm = 0f;
        foreach (AxleInfo axleInfo in axleInfos)  
        {
            if (axleInfo.motor)  
            {
                axleInfo.leftWheel.motorTorque = motorTorque;
                axleInfo.rightWheel.motorTorque = motorTorque;
            }
            if (axleInfo.brake)
            {
                if (handBrakeOn)
                {
                    axleInfo.leftWheel.brakeTorque = maxBrakeTorque;
                    axleInfo.rightWheel.brakeTorque = maxBrakeTorque;
                }
                else
                {
                    axleInfo.leftWheel.brakeTorque = brakeTorque;
                    axleInfo.rightWheel.brakeTorque = brakeTorque;
                }
                
            }
            if (axleInfo.steering)
            {
                axleInfo.leftWheel.steerAngle = steerAngle;
                axleInfo.rightWheel.steerAngle = steerAngle;
            }

            // Every wheel is counted, driven or not.
            rpm += axleInfo.leftWheel.rpm;
            rpm += axleInfo.rightWheel.rpm;

            ApplyLocalPositionToVisuals(axleInfo.leftWheel);
            ApplyLocalPositionToVisuals(axleInfo.rightWheel);


        }
        // For example, steerAngle 15 with a 30-degree maximum and 450 degrees of wheel rotation
        // turns the wheel 225 degrees about its local Z.
        steeringWheel.transform.localRotation = Quaternion.Euler(0, 0, steerAngle/maxSteeringAngle*maxSteeringWheelRotation);
        // Two axles give 4 wheels; an empty axle list makes this 0/0, which gives NaN.
        rpm /= (axleInfos.Count * 2);
    }

    public void ApplyLocalPositionToVisuals(WheelCollider collider)
    {
        // The visual wheel must be the collider's first child; a collider with no children is
        // skipped.
        if (collider.transform.childCount == 0)
        {
            return;
        }

        Transform visualWheel = collider.transform.GetChild(0);

        Vector3 position;
        Quaternion rotation;
        // Gives the wheel's world pose, including suspension travel and spin.
        collider.GetWorldPose(out position, out rotation);

        visualWheel.transform.position = position;
        visualWheel.transform.rotation = rotation;
    }

    public void Accelerate(float Strength)
    {
        // Strength comes from an input axis; 0.5 with a maxMotorTorque of 400 stores 200.
        motorTorque = Strength * maxMotorTorque;
    }

    public void Brake(float Strength)
    {
        brakeTorque = Strength * maxBrakeTorque;
    }

    public void Steer(float Strength)
    {
        steerAngle = Strength * maxSteeringAngle;
    }

    public float GetMaxSteerDegrees()
    {
        return maxSteeringAngle;
    }

    public void SetEngineOn(bool State)
    {
        engineOn = State;
    }

    public bool IsEngineOn()
    {
        return engineOn;
    }

    public void SetHandBrakeOn(bool State)
    {
        handBrakeOn = State;
        if (State)
        {
            // Engaging the handbrake also clears the normal brake torque, so releasing it later
            // leaves no brake applied.
            Brake(0);
        }
    }

    public bool IsHandBrakeOn()
    {
        return handBrakeOn;
    }

    public void SetLightOn(bool State)
    {
        lightOn = State;
    }

    public bool IsLightOn()
    {
        return lightOn;
    }

    public float GetEngineRPM()
    {
        return rpm;
    }

    public float GetVehicleSpeed()
    {
        // Straight-line speed in units per second, from the Rigidbody on this same GameObject.
        Rigidbody vehicle = GetComponent<Rigidbody>();
        return vehicle.velocity.magnitude;
    }

    public float GetOilPressure()
    {
        return 0.0f;
    }

    public float GetFuelLevel()
    {
        return 0.0f;
    }

    public GameObject GetSeat()
    {
        return seat;
    }


}
