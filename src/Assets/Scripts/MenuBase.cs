/*
 * Keeps a stack of open dialogs for a menu screen, plus a shared dark mask behind them. ShowDialog
 * hides the current top, shows the new dialog and pushes it. HideDialog pops and hides the top and
 * shows the dialog beneath again, while RemoveCurrentDialog pops without re-showing anything. Each
 * entry remembers its animations, how to deactivate it, and whether the mask is off while it is on
 * top; the mask goes off once the stack empties.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Collections;

public class MenuBase : MonoBehaviour
{
    public GameObject maskPanel;
    public GameObject spiner;
    // Lưu trữ những dialog
    private Stack<MenuAction> listModelDialog = new Stack<MenuAction>();

    /// <summary>
    /// If isActive is true, hiding switches the object off at once; if false, the hide animation
    /// gets a second before deactivation. If isHideMask is true, the mask is off while this dialog
    /// is on top.
    /// </summary>
    public void ShowDialog(GameObject obj, bool isActive, string showAnim, string hideAnim, bool isHideMask = false)
    {
        if (listModelDialog.Count > 0)
        {
            // The previous dialog stays on the stack so HideDialog can bring it back later.
            MenuAction old = listModelDialog.Peek();
            HideAction(old);
        }
        MenuAction model = new MenuAction();
        model.obj = obj;
        model.isActive = isActive;
        model.animShow = showAnim;
        model.hideAnim = hideAnim;
        model.isHideMask = isHideMask;

        ShowAction(model);
        listModelDialog.Push(model);
    }

    private void ShowAction(MenuAction action)
    {
        Animation ani = action.obj.GetComponent<Animation>();
        // Either way the object ends up active. An empty animation name skips the animation.
        if (action.isActive || !action.obj.activeSelf)
        {
            action.obj.SetActive(true);
        }

        if (ani != null && action.animShow.Length > 0)
        {
            ani.Play(action.animShow);
        }

        if (action.isHideMask)
        {
            maskPanel.SetActive(false);
        }
        else
        {
            maskPanel.SetActive(true);
        }
    }

    private void HideAction(MenuAction action)
    {
        Animation ani = action.obj.GetComponent<Animation>();
        // Chạy animation đóng
        if (ani != null && action.hideAnim.Length > 0)
        {
            ani.Play(action.hideAnim);
        }
        if (action.isActive)
        {
            // Ẩn gameobject ngay
            action.obj.SetActive(false);
        }
        else
        {
            // Thời gian chờ kết thúc animation rồi hide sau 1s
            StartCoroutine(DeActiveMenu(action));
        }
    }

    private IEnumerator DeActiveMenu(MenuAction action)
    {
        // Deactivation waits one second, whatever the length of the hide animation.
        yield return new WaitForSeconds(1f);
        action.obj.SetActive(false);
    }

    /// <summary>
    /// Pops like HideDialog but does not show the dialog beneath, so a caller can push a new one
    /// straight away. The mask is cleared only when nothing remains.
    /// </summary>
    public void RemoveCurrentDialog()
    {
        if (listModelDialog.Count > 0)
        {
            // Lấy dialog trên cùng ra
            MenuAction ma = listModelDialog.Pop();
            HideAction(ma);
        }
        if (listModelDialog.Count == 0)
        {
            // Ẩn luôn nền đen
            maskPanel.SetActive(false);
        }
    }

    /// <summary>
    /// Hide current active dialog and show another dialog behind if exist
    /// </summary>
    public void HideDialog()
    {
        if (listModelDialog.Count > 0)
        {
            // Lấy dialog trên cùng ra
            MenuAction ma = listModelDialog.Pop();
            HideAction(ma);
            if (listModelDialog.Count > 0)
            {
                ma = listModelDialog.Peek();
                if (ma != null)
                {
                    // Hiển thị dialog phía sau (nếu có)
                    ShowAction(ma);
                }
            }
            else
            {
                maskPanel.SetActive(false);
            }
        }
    }
}

public class MenuAction
{
    public GameObject obj;
    public string animShow;
    public string hideAnim;
    public bool isActive;
    public bool isHideMask;
}
