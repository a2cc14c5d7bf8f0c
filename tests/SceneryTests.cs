/*
 * Checks the gameplay scenery and camera helpers: the turning windmill, the arrow-key wheel and
 * its shader motion value, distance culling by layer, the crosshair sprites, the Escape cursor
 * toggle, MoveToLayer and Clerp.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class SceneryTests
{
    [Fact]
    public void SceneryAndCameraHelpersWorkInGameplay()
    {
        Play.ToGameplay(1);
        var windmill = GameObject.Find("Windmill").transform;
        var up = windmill.up;
        Engine.RunSeconds(1);
        // In one second the windmill turns about 90°, so its right axis takes its former up
        // direction.
        Assert.True(Vector3.Angle(windmill.right, up) < 1);

        var wheel = Play.Find<Rigidbody>("Wheel");
        var mesh = Play.Find<MeshRenderer>("WheelMesh");
        int motion = Shader.PropertyToID("_MotionAmount");
        Play.Key(KeyCode.UpArrow, 0.1f);
        Assert.Equal(-6f, wheel.angularVelocity.x, 3);
        // The motion value is −1/100 of the x angular velocity: −6 gives 0.06.
        Assert.Equal(0.06f, mesh.material.GetFloat(motion), 3);
        Play.Key(KeyCode.UpArrow, 2);
        Assert.Equal(-100f, wheel.angularVelocity.x, 3);
        // At −100 the value stops at 0.25, and driving backward gives −0.25.
        Assert.Equal(0.25f, mesh.material.GetFloat(motion), 3);
        Play.Key(KeyCode.DownArrow, 3.5f);
        Assert.Equal(-0.25f, mesh.material.GetFloat(motion), 3);

        Assert.Equal(31, GameObject.Find("Scenery").layer);
        Assert.Equal(31, GameObject.Find("Rock").layer);
        var cam = Play.Player.GetComponentInChildren<Camera>();
        Assert.All(cam.layerCullDistances.Take(31), d => Assert.Equal(200f, d));
        // Every layer below 31 is culled at 200 units; layer 31, holding scenery and rocks, has 0,
        // which in Unity means the far clip plane.
        Assert.Equal(0f, cam.layerCullDistances[31]);
        Assert.True(cam.layerCullSpherical);

        var crosshair = Play.Find<Image>("Crosshair");
        SunTemple.CursorManager.instance.SetCursorToDoor();
        Assert.Equal("Door", crosshair.sprite.name);
        SunTemple.CursorManager.instance.SetCursorToLocked();
        Assert.Equal("Lock", crosshair.sprite.name);
        SunTemple.CursorManager.instance.SetCursorToDefault();
        Assert.Equal("Dot", crosshair.sprite.name);

        // The act 2 trigger is active but not drawn.
        Assert.False(Play.Find<MeshRenderer>("GotoAct2").enabled);
        Assert.True(GameObject.Find("GotoAct2").activeSelf);
    }

    [Fact]
    public void CursorLockTogglesOnEscapeAndMoveToLayerCanSpareChildren()
    {
        Play.ToGameplay(0);
        Assert.Equal((CursorLockMode.Locked, false), (Cursor.lockState, Cursor.visible));
        Play.Key(KeyCode.Escape);
        Assert.Equal((CursorLockMode.None, true), (Cursor.lockState, Cursor.visible));
        Cursor.lockState = CursorLockMode.Locked;
        Engine.Frame();
        // While the cursor is freed, locking it from outside is undone on the next frame.
        Assert.Equal(CursorLockMode.None, Cursor.lockState);
        Play.Key(KeyCode.Escape);
        Assert.Equal((CursorLockMode.Locked, false), (Cursor.lockState, Cursor.visible));

        var parent = new GameObject("Parent");
        var child = new GameObject("Child");
        child.transform.SetParent(parent.transform);
        // The component is added to an inactive object so its fields are set before its Awake runs
        // on activation.
        parent.SetActive(false);
        var move = parent.AddComponent<Sun_Temple.MoveToLayer>();
        move.layer = 5;
        move.alsoMoveChildren = false;
        parent.SetActive(true);
        Assert.Equal((5, 0), (parent.layer, child.layer));
    }

    [Fact]
    public void ClerpTakesTheShortWayRound()
    {
        // From 350 to 10 the halfway point is 360, through 0, not 180.
        Assert.Equal(360f, SunTemple.CircularLerp.Clerp(350, 10, 0.5f));
        Assert.Equal(0f, SunTemple.CircularLerp.Clerp(10, 350, 0.5f));
        Assert.Equal(45f, SunTemple.CircularLerp.Clerp(0, 90, 0.5f));
    }
}
