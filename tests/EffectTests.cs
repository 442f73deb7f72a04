/*
 * Each test starts a fresh scene, puts one effect script on an object, and runs the frame loop for
 * a set time. It then checks the object's position, axes or particles against hand-worked numbers.
 * Step reads where a local axis points after rotation. AssertNear allows a squared distance below
 * 0.001, about 0.03 units.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The engine's state is static, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class EffectTests
{
    static GameObject Fresh()
    {
        // Clearing the scene first keeps objects left by earlier tests from running in this one.
        SceneRunner.NewScene();
        return new GameObject("Effect");
    }

    static void AssertNear(Vector3 expected, Vector3 actual)
    {
        Assert.True((expected.x - actual.x) * (expected.x - actual.x) + (expected.y - actual.y) * (expected.y - actual.y)
            + (expected.z - actual.z) * (expected.z - actual.z) < 1e-3f, $"expected {expected}, was {actual}");
    }

    // Where the object's own forward (or other axis) points, found by one step along it.
    static Vector3 Step(Transform t, Vector3 axis)
    {
        Vector3 before = t.position;
        t.Translate(axis);
        // The stub's Vector3 has only + and scalar *, so subtraction is written as adding the
        // vector times -1.
        Vector3 step = t.position + before * -1;
        // Translate in Self space moved the object by the axis turned by its rotation. Putting the
        // position back leaves the test's object where it was.
        t.position = before;
        return step;
    }

    [Fact]
    public void AutoRotateTurnsAtRotationDegreesPerSecond()
    {
        var effect = Fresh();
        effect.AddComponent<CFX_AutoRotate>().rotation = new Vector3(0, 90, 0);
        SceneRunner.Run(1f);
        // Turning 90 degrees about y for one second (50 frames) carries forward (0,0,1) to
        // (1,0,0).
        AssertNear(new Vector3(1, 0, 0), Step(effect.transform, Vector3.forward));
    }

    [Fact]
    public void AutoStopLoopedEffectStopsParticlesAndTranslateAfterEffectDuration()
    {
        var effect = Fresh();
        var particles = effect.AddComponent<ParticleSystem>();
        particles.Play();
        effect.AddComponent<CFX_AutoStopLoopedEffect>();
        var translate = effect.AddComponent<CFX_Demo_Translate>();
        // The stop is expected after 2.4 s but by 2.6 s, and it must switch off both the particles
        // and the translate script.
        SceneRunner.Run(2.4f);
        Assert.True(particles.isPlaying && translate.enabled);
        SceneRunner.Run(0.2f);
        Assert.False(particles.isPlaying || translate.enabled);
    }

    [Fact]
    public void AutoDestructShurikenDestroysOrDeactivatesOnceParticlesDie()
    {
        foreach (bool onlyDeactivate in new[] { false, true })
        {
            var effect = Fresh();
            var particles = effect.AddComponent<ParticleSystem>();
            particles.Play();
            effect.AddComponent<CFX_AutoDestructShuriken>().OnlyDeactivate = onlyDeactivate;
            SceneRunner.Run(1f);
            // The stub's == treats a destroyed object as null, so effect != null is false once it
            // is gone.
            Assert.True(effect != null && effect.activeSelf);
            particles.Stop(true);
            SceneRunner.Run(0.5f);
            // With OnlyDeactivate the object must survive but be inactive; without it, the object
            // must be destroyed.
            Assert.Equal(onlyDeactivate, effect != null);
            Assert.False(effect != null && effect.activeSelf);
        }
    }

    [Fact]
    public void DemoTranslateMovesAlongAxisInItsOwnFrame()
    {
        var effect = Fresh();
        effect.AddComponent<CFX_Demo_Translate>().axis = Vector3.up;
        SceneRunner.Run(1f);
        // After one second the object is expected 30 units along its own up axis, so the script
        // moves 30 units per second.
        AssertNear(Step(effect.transform, Vector3.up) * 30f, effect.transform.position);
    }

    [Fact]
    public void RandomDirectionTranslateMovesAlongItsDirectionAndFalls()
    {
        var effect = Fresh();
        var translate = effect.AddComponent<CFX_Demo_RandomDirectionTranslate>();
        translate.axis = new Vector3(1, 1, 1);
        translate.gravity = true;
        SceneRunner.Run(1f);
        // Taking away one second of gravity, 9.81 down, should leave a move of length 30 (squared
        // 900) along the positive (1,1,1) quarter.
        Vector3 moved = effect.transform.position + Physics.gravity * -1;
        Assert.InRange(moved.x * moved.x + moved.y * moved.y + moved.z * moved.z, 899f, 901f);
        Assert.True(moved.x >= 0 && moved.y >= 0 && moved.z >= 0);
    }

    [Fact]
    public void RandomDirTurnsToAnglesBetweenMinAndMax()
    {
        var effect = Fresh();
        effect.AddComponent<CFX_Demo_RandomDir>().max = new Vector3(0, 90, 0);
        SceneRunner.Run(Time.deltaTime);
        Vector3 forward = Step(effect.transform, Vector3.forward);
        // Any turn about y from 0 to 90 degrees keeps forward in the x-z plane with x and z not
        // negative.
        Assert.True(forward.x >= 0 && forward.z >= 0 && System.Math.Abs(forward.y) < 1e-4f);
    }

    [Fact]
    public void RotateCameraOrbitsItsCentreOnlyWhileRotating()
    {
        var camera = Fresh().AddComponent<CFX_Demo_RotateCamera>();
        camera.rotationCenter = new GameObject("Center").transform;
        camera.transform.position = new Vector3(0, 0, -10);
        camera.speed = 90f;
        SceneRunner.Run(1f);
        // A 90 degree orbit about the origin in one second carries (0,0,-10) to (-10,0,0).
        AssertNear(new Vector3(-10, 0, 0), camera.transform.position);
        CFX_Demo_RotateCamera.rotating = false;
        SceneRunner.Run(1f);
        // The flag is static, so it is set back before the assert; otherwise a failure would leave
        // later tests with a camera that never turns.
        CFX_Demo_RotateCamera.rotating = true;
        AssertNear(new Vector3(-10, 0, 0), camera.transform.position);
    }
}
