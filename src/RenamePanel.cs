/*
 * Checks a new nickname locally, sends names that pass to the server, and maps the server's string
 * reply back onto the same error codes. ErrorHandler therefore shows a message for every failure,
 * whether local or remote. A SUCCEED reply raises OnChangeNameSuccessListener and closes the
 * panel.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Text.RegularExpressions;
using System.Text;
public class RenamePanel : MonoBehaviour
{
    public enum RenameErrorCode
    {
        /// <summary>
        /// CURRECT means the local check passed and a request should be sent; SUCCEED comes only
        /// from the server reply.
        /// </summary>
        CURRECT = 0,
        SUCCEED,
        EMPTY,
        BLACKWORD,
        LENGTHOVER,
        DUPLICATED,
        UNKNOW
    }

    public delegate void OnChangeNameSuccessEvent();

    public event OnChangeNameSuccessEvent OnChangeNameSuccessListener;

    //旧昵称
    public Text oldName;

    //新昵称
    public InputField newNameField;

    //错误提示文字
    public Text errorText;
    public void Init()
    {
        errorText.text = string.Empty;
        newNameField.text = string.Empty;
        UserData data = Singleton<UserDataManager>.Instance.SelfData;
        // Needs SelfData to be present; its NickName is shown as the current name.
        oldName.text = data.NickName;
    }
    public void ConfirmButtonClicked()
    {
        ErrorHandler(this.checkName(newNameField.text));
    }
    public void Close()
    {
        this.gameObject.SetActive(false);
    }
    protected RenameErrorCode checkName(string name)
    {
        if (string.IsNullOrEmpty(name))
        {
            return RenameErrorCode.EMPTY;
        }

        // Rejects any name containing a single or double quote.
        Regex regex = new Regex("[\\'\\\"]");
        if (regex.IsMatch(name))
        {
            return RenameErrorCode.BLACKWORD;            
        }

        // Measures width from UTF-16 code units: the low byte always counts 1 and the high byte
        // adds 1 when nonzero, so "abc" counts 3 and two CJK characters count 4.
        byte[] strBytes = Encoding.Unicode.GetBytes(name);
        int count = 0;
        for (int i = 0; i < strBytes.GetLength(0); i++)
        {
            if (i % 2 == 0)
            {
                count++;
            }
            else
            {
                if (strBytes[i] > 0)
                {
                    count++;
                }
            }
        }
        // With this weighting the limit allows 14 ASCII characters or 7 characters above U+00FF.
        if (count > 14)
        {
            return RenameErrorCode.LENGTHOVER;
        }

        return RenameErrorCode.CURRECT;
    }

    protected void ErrorHandler(RenameErrorCode errorCode)
    {
        // Handles both local results and mapped server replies; CURRECT sends the rename request,
        // whose reply re-enters here through RequestResponseHandler.
        switch (errorCode)
        {
            case RenameErrorCode.CURRECT:

                //发送请求
                HttpRequestHandler.Instance.RenameRequest(newNameField.text, RequestResponseHandler);

                break;

            case RenameErrorCode.SUCCEED:

                if (OnChangeNameSuccessListener != null)
                {
                    OnChangeNameSuccessListener();
                }
                
                Close();

                break;

            case RenameErrorCode.EMPTY:
                errorText.text = "昵称不能为空";
                break;

            case RenameErrorCode.BLACKWORD:
                errorText.text = "昵称中含有非法字符";
                break;

            case RenameErrorCode.LENGTHOVER:
                errorText.text = "昵称过长";
                break;

            case RenameErrorCode.DUPLICATED:
                errorText.text = "昵称已存在";
                break;

            case RenameErrorCode.UNKNOW:
                errorText.text = "未知错误";
                break;
        }
    }

    protected void RequestResponseHandler(string response)
    {
        RenameErrorCode errorCode;
        switch (response)
        {
            case "LENGTHOVER":
                errorCode = RenameErrorCode.LENGTHOVER;
                break;
            case "DUPLICATED":
                errorCode = RenameErrorCode.DUPLICATED;
                break;
            case "BLACKWORD":
                errorCode = RenameErrorCode.BLACKWORD;
                break;
            case "SUCCEED":
                errorCode = RenameErrorCode.SUCCEED;
                break;
            // Any reply other than the four known strings maps to UNKNOW.
            default:
                errorCode = RenameErrorCode.UNKNOW;
                break;
        }
        ErrorHandler(errorCode);
    }
}
