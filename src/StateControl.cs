/*
 * Holds a car's current state and animation state. ChangeState records the new state, and the
 * per-frame check branches on it without taking any action. PlayAnimation passes the animation
 * type to the Animator as the "ActionID" integer. Init must run first to find the Animator in the
 * children and start in Move.
 */
using UnityEngine;

public class StateControl : MonoBehaviour
{
    public DefineEnum.PlayerState CurrentState;
    public DefineEnum.AnimatorStateType CurrentAniState;
    private CarBase SelfCar;
    private Animator SelfAni;
    void Update()
    {
        _CheckStateChange();
    }

    CarBase _GetCar()
    {
        if (SelfCar == null)
        {
            SelfCar = this.GetComponent<CarBase>();
        }
        return SelfCar;
    }

    public void ChangeState(DefineEnum.PlayerState state)
    {
        // A repeated state is ignored.
        if (state == CurrentState)
        {
            return;
        }
        switch (state)
        {
            case DefineEnum.PlayerState.StandBy:
                break;
            case DefineEnum.PlayerState.Move:
                break;
            case DefineEnum.PlayerState.Roll:
                break;
            case DefineEnum.PlayerState.Fall:
                break;
        }
        CurrentState = state;
    }

    void _CheckStateChange()
    {
        switch (CurrentState)
        {
            case DefineEnum.PlayerState.StandBy:
                break;
            case DefineEnum.PlayerState.Move:
                break;
            case DefineEnum.PlayerState.Roll:
                break;
            case DefineEnum.PlayerState.Fall:
                break;
        }
    }

    public DefineEnum.PlayerState GetState()
    {
        return CurrentState;
    }

    public void Init()
    {
        CurrentState = DefineEnum.PlayerState.Move;
        SelfAni = this.GetComponentInChildren<Animator>();
    }

    public void PlayAnimation(DefineEnum.AnimatorStateType StateType)
    {
        // Repeats are skipped, so the Animator is written only on a change. With no Animator, the
        // request is dropped and CurrentAniState stays as it was, so a later identical call tries
        // again.
        if (CurrentAniState == StateType)
        {
            return;
        }
        if (SelfAni == null)
        {
            return;
        }
        SelfAni.SetInteger("ActionID", (int)StateType);
        CurrentAniState =StateType;
    }
}
