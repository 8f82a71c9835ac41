/*
 * Contract for something that shows chat text, reports when typing completes, and closes.
 */
using System;

public interface IChatable
{
    void OpenChatBox(string text, Action typingCompleteCallback);

    void SetFocus(bool focusSet);

    void CloseChatBox();
}
