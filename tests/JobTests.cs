using System;
using System.IO;
using UnityEngine;
using Xunit;
using static Scene;

// The stand-in's world is static, as Unity's is: these run one at a time, each on a new scene.
public class JobTests
{
    public JobTests()
    {
        Scene.Build();
    }

    static void Near(Vector3 expected, Vector3 actual)
    {
        Assert.True((expected - actual).magnitude < 0.01f, $"expected {expected}, got {actual}");
    }

    static Vector3 Forward(Component of)
    {
        return of.transform.TransformDirection(Vector3.forward);
    }

    [Fact]
    public void WalksRunsJumpsAndFalls()
    {
        Run("Forward=1 *10");
        Run("Sideward=1, LeftShift *10");
        Near(new Vector3(2.3f, 0, 1.5f), player.transform.position);
        Run("Jump");
        Assert.Equal(0.16f, player.transform.position.y, 3);
        Run("*50");
        Assert.Equal(0f, player.transform.position.y);
    }

    [Fact]
    public void LooksWithinTheLimitAndTurns()
    {
        Run("Look X=45, Look Y=-30");
        // The vector (0, -√0.5, √0.5) is forward turned 45 degrees about x, which in Unity's
        // convention tips the view down; a body facing Vector3.right has turned 90 degrees about
        // y.
        Near(new Vector3(0, -MathF.Sqrt(0.5f), MathF.Sqrt(0.5f)), player.playerCamera.transform.localRotation * Vector3.forward);
        Near(Vector3.right, Forward(player));
    }

    [Fact]
    public void EntersTheCarInFront()
    {
        Run("VehicleEnter");
        Assert.Equal(PlayerState.Driving, player.playerState);
        // GetChild(0) follows the order of SetParent calls, so the player must be the first
        // transform parented to the seat.
        Assert.Same(player.transform, car.GetSeat().transform.GetChild(0));
        Assert.False(player.GetComponent<CharacterController>().enabled);
        Assert.False(player.playerCollider.enabled);
    }

    [Fact]
    public void DrivesAndLogsTheSpeed()
    {
        StringWriter log = new StringWriter();
        Console.SetOut(log);
        Run("VehicleEnter");
        Run("Accelerate=1, Steer=0.5 *50");
        Run("Steer=0.5 *2");
        Near(Quaternion.Euler(0, 0, 45) * Vector3.right, car.steeringWheel.transform.localRotation * Vector3.right);
        WheelCollider wheel = car.axleInfos[0].rightWheel;
        Near(wheel.transform.position, wheel.transform.GetChild(0).position);
        // GetWorldPose adds the steer angle on top of the wheel's own rotation, and the child's
        // forward is checked against that pose.
        Near(Quaternion.Euler(0, 15, 0) * Vector3.forward, Forward(wheel.transform.GetChild(0)));
        // Only the two rear wheels push, each with maxMotorTorque.
        Assert.Equal(0.02f * 50 * 2 * 400 / 0.5f / 1500, car.GetVehicleSpeed(), 3);
        // In WheelCollider.Roll each pushing wheel adds 400 / 0.5 / 1500 * 0.02 ≈ 0.0107 per
        // frame, so 2 wheels over 50 frames give about 1.067; with a radius of 0.5, rpm = speed /
        // (2π·0.5) · 60 = speed / π · 60, which is about 20.4.
        Assert.Equal(car.GetVehicleSpeed() / MathF.PI * 60, car.GetEngineRPM(), 2);
        Assert.Contains("Car Speed:" + car.GetVehicleSpeed(), log.ToString());
    }

    [Fact]
    public void TogglesIgnitionLightsAndHandbrake()
    {
        Run("VehicleEnter");
        // The same three inputs run twice, and the first pass expects everything on and the second
        // everything off, so each input must toggle.
        foreach (bool on in new[] { true, false })
        {
            Run("Ignition");
            Run("CarLight");
            Run("Handbrake");
            Assert.Equal(on, car.IsEngineOn());
            Assert.Equal(on, car.IsLightOn());
            Assert.Equal(on, car.IsHandBrakeOn());
            Assert.Equal(on ? 1500f : 0f, car.axleInfos[1].leftWheel.brakeTorque);
        }
    }

    [Fact]
    public void MovesTheCameraInTheCarWithinTen()
    {
        Run("VehicleEnter");
        Run("Q, Look X=4, Look Y=2, Scroll=3");
        Near(Vector3.forward, Forward(player.playerCamera));
        Near(new Vector3(1, 0.5f, 3), player.transform.localPosition);
        Run("Scroll=20");
        // The earlier offset (1, 0.5, 3) has length √10.25 ≈ 3.2; a large scroll is expected to
        // stop the length at exactly 10.
        Assert.Equal(10f, player.transform.localPosition.magnitude, 3);
        Run("Tab");
        Near(Vector3.zero, player.transform.localPosition);
    }

    [Fact]
    public void GetsOutUprightBesideTheSeat()
    {
        Run("VehicleEnter");
        Run("Look X=10");
        Run("VehicleEnter, Accelerate=1, Steer=1");
        Assert.Equal(PlayerState.FirstPerson, player.playerState);
        Assert.Equal(0f, car.motorTorque + car.brakeTorque + car.steerAngle);
        Near(car.GetSeat().transform.position + new Vector3(2, 0, 0), player.transform.position);
        Near(Vector3.forward, Forward(player));
        Assert.True(player.GetComponent<CharacterController>().enabled);
        Assert.True(player.playerCollider.enabled);
    }

    [Fact]
    public void GrabsCarriesTurnsAndDrops()
    {
        Run("Look X=45, Look Y=-10");
        Run("Action");
        Assert.False(crate.useGravity);
        Run("*50");
        Transform eye = player.playerCamera.transform;
        Near(eye.position + Forward(eye) * 2, crate.transform.position);
        Run("Scroll=-10");
        Assert.Equal(player.reachMin, player.distance);
        Run("Scroll=20");
        Assert.Equal(player.reachMax, player.distance);
        Vector3 looking = Forward(eye);
        // While Mouse2 is held, the look input is expected to turn the crate, and the eye's
        // forward stays where it was.
        Run("Mouse2, Look X=10, Look Y=5");
        Near(looking, Forward(eye));
        Near(Quaternion.Euler(3.6f, -7.2f, 0) * Vector3.forward, Forward(crate));
        Run("Action");
        Assert.Null(player.hand);
        Assert.True(crate.useGravity);
    }

    [Fact]
    public void EntersAndTakesNothingWhenFacingNoCarOrBody()
    {
        // This is the same look that the grab test uses to reach the crate, so VehicleEnter here
        // finds no car.
        Run("Look X=45, Look Y=-10");
        Run("VehicleEnter");
        Assert.Equal(PlayerState.FirstPerson, player.playerState);
        Run("Look X=-90");
        Run("VehicleEnter, Action");
        Assert.Equal(PlayerState.FirstPerson, player.playerState);
        Assert.Null(player.hand);
    }
}
