/*
 * Routes the on-screen tk2d buttons to the PlayerController found by the Player tag. The four
 * direction buttons call the matching Move method on their auto-fire event and Reset on release,
 * and the bomb button calls PutBomb on press. Start must run before any button event, since Player
 * is only assigned there.
 */
using UnityEngine;
using Rooster;

public class ControllerManager : SingletonGame<ControllerManager> {

    public tk2dButton buttonLeft, buttonRight, buttonUp, buttonDown, buttonBomb;

    public PlayerController Player {
        get;
        set;
    }

    void Start() { 
        buttonLeft.ButtonAutoFireEvent += OnClickLeft;
        buttonRight.ButtonAutoFireEvent += OnClickRight;
        buttonUp.ButtonAutoFireEvent += OnClickUp;
        buttonDown.ButtonAutoFireEvent += OnClickDown;

        buttonLeft.ButtonUpEvent += OnClickLeftUp;
        buttonRight.ButtonUpEvent += OnClickRightUp;
        buttonUp.ButtonUpEvent += OnClickUpUp;
        buttonDown.ButtonUpEvent += OnClickDownUp;

        buttonBomb.ButtonDownEvent += OnClickBomb;
        Player = GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerController>();
    }

    /// <summary>
    /// Release handlers skip the isEndGame check, so Reset still reaches the player after a win or
    /// loss.
    /// </summary>
    private void OnClickDownUp(tk2dButton source) {
        Player.Reset();
    }

    private void OnClickUpUp(tk2dButton source) {
        Player.Reset();
    }

    private void OnClickRightUp(tk2dButton source) {
        Player.Reset();
    }

    private void OnClickLeftUp(tk2dButton source) {
        Player.Reset();
    }

    /// <summary>
    /// Every press handler returns early once GameManager.isEndGame is true, so moves and bombs
    /// stop at the end of the level.
    /// </summary>
    private void OnClickBomb(tk2dButton source) {
        if (GameManager.Instance.isEndGame) {
            return;
        }
        Player.PutBomb();
    }

    private void OnClickDown(tk2dButton source) {
        if (GameManager.Instance.isEndGame) {
            return;
        }
        Player.MoveDown();
    }

    private void OnClickUp(tk2dButton source) {
        if (GameManager.Instance.isEndGame) {
            return;
        }
        Player.MoveUp();
    }

    private void OnClickRight(tk2dButton source) {
        if (GameManager.Instance.isEndGame) {
            return;
        }
        Player.MoveRight();
    }

    private void OnClickLeft(tk2dButton source) {
        if (GameManager.Instance.isEndGame) {
            return;
        }
        Player.MoveLeft();
    }
}
