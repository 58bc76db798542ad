/*
 * Fills the UILabel on the same GameObject at Start with localized text, looked up by a key in the
 * table chosen by messageType. The key is trimmed before the lookup, and an empty key skips
 * everything. A null result or a missing label is logged, but the label is still set to whatever
 * came back, including null.
 */
using System;
using UnityEngine;

public class TextAutoMathingMessage : MonoBehaviour
{
   public string MathingMessageName;
   public MathingMessageType messageType;




    public enum MathingMessageType
    {
        InGameSystemMessage,
        InGameMessage,
        GlobalTables,
    }
    void Start()
    {
        Mathing();
    }

    void Mathing()
    {
        // Only an exactly empty key returns here; a whitespace-only key becomes empty after
        // trimming and is still looked up.
        if (MathingMessageName == string.Empty)
            return;
        // Trimming writes back to the serialized field, so any later call sees the trimmed key.
        MathingMessageName = MathingMessageName.Trim();
        string value = string.Empty;
        switch (messageType)
        {
            case MathingMessageType.InGameSystemMessage:
                value = InGameSystemMessage.GetPropertyFromLanguage(MathingMessageName);
                break;
            case MathingMessageType.InGameMessage:
                value = InGameMessageTable.GetPropertyFromLanguage(MathingMessageName);
                break;
            case MathingMessageType.GlobalTables:
                value = GlobalTable.GetNoteForName(MathingMessageName);
                break;
            default:
                break;
        }

        if(value == null)
        {
            NativeDebug.LogError("result is null " + messageType + "====" + MathingMessageName);
            
        }

        UILabel lable = GetComponent<UILabel>();
        if (lable != null)
        {
            lable.text = value;
        }
        else
        {
            NativeDebug.LogError("UILabel is null " + messageType + "====" + MathingMessageName);
        }
        
    }
}
