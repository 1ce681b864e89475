/*
 * Pairs an awaited user message key with a cancel message id, initially -1.
 */
using System.Runtime.CompilerServices;

public class UserListener
{
     public MessageKeyType WaiteUserListener;
     public long MessageCancellId=-1;

     public UserListener()
     {}
}
