/*
 * Drives the animations of every soldier model in a group unit from the root's movement. Start
 * finds the group interface on the same object and sets up each pivot's clips. Update then picks
 * move or idle from the CharacterController's horizontal speed every frame, and PlayAnimation
 * cross-fades a clip on all pivots at once.
 */
using UnityEngine;

public class PVEGroupUnitAnimationCtrl : MonoBehaviour
{
    private IPVEGroupUnit groupUnit;
    private CharacterController character;

    // Use this for initialization
    void Start()
    {
        character = GetComponent<CharacterController>();
        groupUnit = GetComponent(typeof(IPVEGroupUnit)) as IPVEGroupUnit;

        foreach (ArmyPivotCtrl ctrl in groupUnit.Pivots)
        {
            this.AnimationSetup(ctrl.animation);
        }
    }

    // Update is called once per frame
    void Update()
    {
        Vector3 velocity = character.velocity;
        velocity.y = 0;
        float speed = velocity.magnitude;

        // Vertical velocity is dropped so only horizontal motion counts; any speed above 0.001
        // plays move.
        if (speed > 0.001f)
        {
            PlayAnimation("move");
        }
        else
        {
            PlayAnimation("idle");
        }
    }

    public void AnimationSetup(Animation ani)
    {
        // Idle and move loop on layer 1 while attack plays once on layer 2. CrossFade's default
        // mode only stops clips on the same layer, so attack plays over the loop, and the loop
        // shows again when attack ends.
        ani["idle"].layer = 1;
        ani["idle"].wrapMode = WrapMode.Loop;
        ani["move"].layer = 1;
        ani["move"].wrapMode = WrapMode.Loop;
        ani["attack"].layer = 2;
        ani["attack"].wrapMode = WrapMode.Once;
        ani.CrossFade("idle", 0.1f, PlayMode.StopAll);
    }

    public void PlayAnimation(string name)
    {
        foreach (ArmyPivotCtrl ctrl in groupUnit.Pivots)
        {
            ctrl.animation.CrossFade(name);
        }
    }
}
