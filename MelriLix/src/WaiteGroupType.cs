/*
 * Pairs one user key with a timer, which starts null.
 */
using System.Threading;

public class WaiteGroupType
{
    public System.Threading.Timer TimerGroup = null;

    public MessageKeyType UserKey;
}
