/*
 * Checks props of the GamePlayRCC scene: the hydrant hit by a car, the jail gate, the alternating
 * lights, the fade image and the arrow turned by a held touch. Car builds a tagged object with a
 * collider to act as the other party.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PropTests : SceneTest
{
    static GameObject Car(string tag)
    {
        var car = new GameObject("Car") { tag = tag };
        car.AddComponent<BoxCollider>();
        return car;
    }

    /// <summary>
    /// Reloads the scene on each call and returns null when no spray was spawned, so one test can
    /// try two tags in turn.
    /// </summary>
    static GameObject Hit(string tag)
    {
        Load("GamePlayRCC");
        Engine.Collide(Find("Hydrant"), Car(tag));
        return Find("HoseSpray(Clone)");
    }

    [Fact]
    public void HydrantBurstsWhenHitByPlayerOrThief()
    {
        Assert.NotNull(Hit("Thief"));
        var spray = Hit("Player");
        // The spray appears at the hydrant, which hides its mesh and collider; the spray is
        // removed between 4.9 and 5.1 s.
        Assert.Equal(Find("Hydrant").transform.position, spray.transform.position);
        Assert.False(Get<MeshRenderer>("Hydrant").enabled || Get<BoxCollider>("Hydrant").enabled);
        Engine.Run(4.9f);
        Assert.NotNull(Find("HoseSpray(Clone)"));
        Engine.Run(0.2f);
        Assert.Null(Find("HoseSpray(Clone)"));
    }

    [Fact]
    public void HydrantIgnoresOtherTags()
    {
        Assert.Null(Hit("Untagged"));
        Assert.True(Get<MeshRenderer>("Hydrant").enabled);
    }

    [Fact]
    public void JailGatePlaysOnlyForThePlayer()
    {
        Load("GamePlayRCC");
        Engine.Enter(Find("JailGate"), Car("Thief"));
        Assert.False(Get<Animator>("JailGate").GetBool("playJailAnimations"));
        Engine.Enter(Find("JailGate"), Find("PrisonerBusOk1"));
        Assert.True(Get<Animator>("JailGate").GetBool("playJailAnimations"));
    }

    [Fact]
    public void LightsTakeTurnsEveryHalfSecond()
    {
        Load("GamePlayRCC");
        // Red starts on, then the two lights swap every 0.5 s.
        foreach (var red in new[] { true, false, true, false })
        {
            Assert.Equal((red, !red), (Shown("RedLight"), Shown("BlueLight")));
            Engine.Run(0.5f);
        }
    }

    [Fact]
    public void ImageFadeHoldsFadesAndHidesOnEachActivation()
    {
        Load("GamePlayRCC");
        // On each activation alpha stays 1 for about 1 s, is 0 by 1.1 s, and the image hides
        // between 1.9 and 2.1 s.
        for (int i = 0; i < 2; i++)
        {
            Find("FadeImage").SetActive(true);
            Engine.Run(0.9f);
            Assert.Equal(1, Get<Image>("FadeImage").alpha);
            Engine.Run(0.2f);
            Assert.Equal(0, Get<Image>("FadeImage").alpha);
            Engine.Run(0.8f);
            Assert.True(Shown("FadeImage"));
            Engine.Run(0.2f);
            Assert.False(Shown("FadeImage"));
        }
    }

    /// <summary>Holds the touch straight above the arrow for 2 s.</summary>
    static Quaternion Touch(bool held)
    {
        Input.mousePosition = new Vector3(400, 440, 0);
        if (held)
            Input.buttons.Add(0);
        Engine.Run(2);
        return Find("Arrow").transform.rotation;
    }

    [Fact]
    public void TouchAboveTurnsYawTo180()
    {
        Load("GamePlayRCC");
        var rotation = Touch(true);
        // A 180-degree turn about the vertical axis is a quaternion with y of plus or minus 1,
        // checked here to three places.
        Assert.Equal(1, System.Math.Abs(rotation.y), 3);
    }

    [Fact]
    public void RotationUnchangedWhenReleasedOrWithoutMainCamera()
    {
        Load("GamePlayRCC");
        Assert.Equal(Quaternion.identity, Touch(false));
        // Both a released touch and a disabled main camera leave the arrow at identity.
        Get<Camera>("Main Camera").enabled = false;
        Assert.Equal(Quaternion.identity, Touch(true));
    }
}
