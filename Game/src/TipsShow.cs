/*
 * Drives one reusable message dialog that shows either a single Sure button or an Ok and Cancel
 * pair. A Show method writes the message, replaces the stored callback for each button it uses,
 * switches which buttons are visible and activates the dialog. The matching click method runs that
 * callback and hides the dialog again. Other code reaches the dialog through GetSingleton.
 */
using UnityEngine;
using UnityEngine.UI;

public class TipsShow : MonoBehaviour
{
    public Button SureButton;
    public Button OkButton;
    public Button CancelButton;

    public Text MsgText;

    static TipsShow msThis;
    /// <summary>
    /// Public, so a value set in the Inspector replaces this default text.
    /// </summary>
    public string shopTips = "您的宝石不足是否到商城充值？";
    /// <summary>
    /// Unity creates the component, and each constructed instance overwrites msThis. GetSingleton
    /// therefore returns the most recently constructed one, or null before any exists.
    /// </summary>
    public TipsShow()
    {
        msThis = this;
    }

    public static TipsShow GetSingleton()
    {
        return msThis;
    }

    void Start()
    {
    }

    void Update()
    {
    }
    public delegate void OnOkBtnClickHandler();
    public event OnOkBtnClickHandler OkBtnClickHandler;

    public delegate void OnCancelBtnClickHandler();
    public event OnCancelBtnClickHandler CancelBtnClickHandler;

    public delegate void OnSureBtnClickHandler();
    public event OnSureBtnClickHandler SureBtnClickHandler;

    public void ShowTipsTwo(string msg, OnOkBtnClickHandler clickHandler, OnCancelBtnClickHandler cancelHandler)
    {
        MsgText.text = msg;

        // Assigning null inside the class drops every earlier subscriber, so after this call at
        // most one Ok callback is registered. Passing null leaves none.
        if (OkBtnClickHandler != null)
        {
            OkBtnClickHandler = null;
        }
        if(clickHandler != null)
        {
            this.OkBtnClickHandler += new OnOkBtnClickHandler(clickHandler);
        }
        

        if (CancelBtnClickHandler != null)
        {
            CancelBtnClickHandler = null;
        }
        if(cancelHandler != null)
        {
            this.CancelBtnClickHandler += new OnCancelBtnClickHandler(cancelHandler);
        }
         
        SureButton.gameObject.SetActive(false);
        OkButton.gameObject.SetActive(true);
        CancelButton.gameObject.SetActive(true);
        gameObject.SetActive(true);
    }
    public void ShowTipsOne(string msg, OnSureBtnClickHandler clickHandler = null)
    {
        MsgText.text = msg;

        // The Sure callback is replaced in the same way, so a tip shown twice runs only the latest
        // callback.
        if (SureBtnClickHandler != null)
        {
            SureBtnClickHandler = null;
        }
        if (clickHandler != null)
        {
            this.SureBtnClickHandler += new OnSureBtnClickHandler(clickHandler);
        }

        SureButton.gameObject.SetActive(true);
        OkButton.gameObject.SetActive(false);
        CancelButton.gameObject.SetActive(false);
        gameObject.SetActive(true);
    }
    /// <summary>
    /// The callback runs before the dialog hides. A callback that reopens this same dialog is
    /// therefore hidden again by the next line.
    /// </summary>
    public void OnOkBtnClick()
    {
        if (OkBtnClickHandler != null)
        {
            OkBtnClickHandler();
        }

        gameObject.SetActive(false);
    }


    public void OnCancelBtnClick()
    {
        if (CancelBtnClickHandler != null)
        {
            CancelBtnClickHandler();
        }

        gameObject.SetActive(false);
    }

    public void OnSureBtnClick()
    {
        if (SureBtnClickHandler != null)
        {
            SureBtnClickHandler();
        }

        gameObject.SetActive(false);
    }

    /// <summary>
    /// 是否点击到UI
    /// </summary>
    public bool isOnUI()
    {
        return this.gameObject.activeSelf;
    }
}
