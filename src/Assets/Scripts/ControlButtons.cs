/*
 * Passes on-screen button events to PlayerController.Instance and switches which buttons are
 * visible for car mode, racing-car mode and the one- or two-jump-button mode. Instance is set both
 * in the constructor and in Awake. Awake also hides the enter-car button and finds the FrozenItem
 * among its children, which the parameterless OnFrozen uses.
 */
using UnityEngine;

public class ControlButtons : MonoBehaviour {

    private static ControlButtons _instance;
    public static ControlButtons Instance { get { return _instance; } }

    /// <summary>
    /// These objects are deactivated by EnterCar and reactivated by ExitCar.
    /// </summary>
    public GameObject[] HidenButtonsInCarMode;
    public GameObject EnterCarButton;
    public GameObject JumpButton1;
    public GameObject JumpButton2;
    public GameObject FireButton;
    public GameObject LeftButton;
    public GameObject RightButton;
    public GameObject GrenedesButton;
    public GameObject FrozenButton;
    public GameObject CarButton;

    /// <summary>
    /// ChangeToRacingCar deactivates these, and no method here activates them again.
    /// </summary>
    public GameObject[] HidenButtonsInRacingCarMode;

    FrozenItem frozen;

    public ControlButtons()
    {
        _instance = this;
    }

	void Awake () {
        EnterCarButton.SetActive(false);
        _instance = this;

        frozen = GetComponentInChildren<FrozenItem>();
	}

    public void OnLeftDown()
    {
        PlayerController.Instance.OnLeftDown();
    }

    public void OnLeftUp()
    {
        PlayerController.Instance.OnLeftUp();
    }

    public void OnRightDown()
    {
        PlayerController.Instance.OnRightDown();
    }

    public void OnRightUp()
    {
        PlayerController.Instance.OnRightUp();
    }

    public void OnGrenade()
    {
        PlayerController.Instance.OnGrenade();
    }

    /// <summary>
    /// This overload sends a freeze straight to the player without touching FrozenItem's charge.
    /// The parameterless overload goes through FrozenItem.OnClick, which acts only when the item is
    /// charged.
    /// </summary>
    public void OnFrozen(float time)
    {
        PlayerController.Instance.OnFrozen(time);
    }

    public void OnJump()
    {
        PlayerController.Instance.Jump();
    }

    public void OnDriveCar()
    {
        PlayerController.Instance.DriveCar();
    }

    public void OnFrozen()
    {
        // frozen is found in Awake, so this must not run before Awake.
        frozen.OnClick();
    }

    public void ShowHideEnterCar(bool isShow)
    {
        EnterCarButton.SetActive(isShow);
    }

    /// <summary>
    /// Mode 1 hides the second jump button and any other value shows it, but only when the mode
    /// changes. Because mode starts at 1, a first call with 1 leaves JumpButton2 as the scene set
    /// it.
    /// </summary>
    public void SwitchJumpButton(int mode)
    {
        if (mode != this.mode)
        {
            if (mode == 1)
            {
                JumpButton2.SetActive(false);
            }
            else
            {
                JumpButton2.SetActive(true);
            }
        }
        this.mode = mode;
    }

    public void EnterCar()
    {
        // ExitCar does not bring this button back; only ShowHideEnterCar does.
        EnterCarButton.SetActive(false);
        foreach (var g in HidenButtonsInCarMode)
        {
            g.SetActive(false);
        }
    }

    public void ExitCar()
    {
        foreach (var g in HidenButtonsInCarMode)
        {
            g.SetActive(true);
        }
    }

    int mode = 1;
    public void ChangeToRacingCar()
    {
        foreach (var g in HidenButtonsInRacingCarMode)
        {
            g.SetActive(false);
        }
        // The second jump button is shown whatever the mode, and the mode field is not updated, so
        // a later SwitchJumpButton(1) still compares against the old mode.
        JumpButton2.SetActive(true);
    }
}
