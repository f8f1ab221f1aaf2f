using UnityEngine;

/// <summary>
/// A target that falls when hit by a bullet and rises again after regenTime seconds.
/// </summary>
public class DummyTarget : CartoonTanksBaseClass
{
    private enum State
    {
        up,
        down
    }
    /// <summary>
    /// Starts as up, the first enum value.
    /// </summary>
    private State currentState;
    private float downTimer;

    public float regenTime = 3.0f;

    void OnCollisionEnter(Collision _collision)
    {
        // Only the first hit while up counts; hits while down are ignored.
        if (_collision.gameObject.tag.Equals("Bullet") && currentState == State.up)
        {
        animation.Stop();
        animation.Play(Constants.anim_dummyFall);
        currentState = State.down;

        //make collider a trigger so bullets dont hit twice
        collider.isTrigger = true;
        }
    }

    // Use this for initialization
    void Start()
    {
        if (Network.isServer)
        {
            networkBuffer.AddToBuffer(Network.player, networkView.viewID);
        }
        //raise the layer of fall and rise animation so that the idle animation can never interrupt them
        animation[Constants.anim_dummyIdle].layer = 0;
        // Higher layers take precedence, so rise (1) and fall (2) override idle (0), and fall
        // overrides rise.
        animation[Constants.anim_dummyRise].layer = 1;
        animation[Constants.anim_dummyFall].layer = 2;
        animation.Play(Constants.anim_dummyIdle);
    }

    // Update is called once per frame
    void Update()
    {
        //count down the down timer to bring the target back into posution if timer is over
        if (currentState == State.down)
        {
            downTimer += Time.deltaTime;
            if (downTimer > regenTime)
            {
                // Queued so rise plays once the fall has finished, and idle after rise.
                animation.PlayQueued(Constants.anim_dummyRise);
                animation.PlayQueued(Constants.anim_dummyIdle);
                currentState = State.up;
                downTimer = 0;
                //make target solid again
                collider.isTrigger = false;
            }
        }
    }
}
