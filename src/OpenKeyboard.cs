/*
 * Forwards a click to Chat.OpenKeyboardInWhisper with the configured Type.
 */
using System;
using UnityEngine;

public class OpenKeyboard : MonoBehaviour
{
    public FullChatWindow Chat;
    public WhisperType Type;

    void OnClick() {
        Chat.OpenKeyboardInWhisper(Type);
    }
}
