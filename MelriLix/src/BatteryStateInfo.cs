/*
 * Tracks the device battery through Xamarin.Essentials and turns the charge into a signed
 * whole-number percent, which is negative while the battery is discharging or not charging.
 * GetInfo and the BatteryInfoChanged handler both pass through GetCurrentState. That method stores
 * the signed level in static CurrentLevel, raises EventManager.BatteryLevel and sorts the level
 * into a band. The handler, through LowBatteryEvent, also raises EventManager.BatteryEvent when
 * the band changes. MessageBattery builds a text line from the static level and returns it only
 * when it differs from the last line built; ResetMessage and Clear adjust that comparison.
 */
using System;
using Xamarin.Essentials;

public class BatteryStateInfo
{
    /// <summary>
    /// When true, MessageBattery returns an empty string and leaves its stored messages unchanged.
    /// </summary>
    public static bool Disable;
    /// <summary>
    /// Band from the last BatteryInfoChanged event; only LowBatteryEvent updates it, so GetInfo
    /// calls never affect band-change detection.
    /// </summary>
    private StateBatteryType CurrentState = StateBatteryType.None;

    /// <summary>
    /// The value _sendMessage held before the latest MessageBattery build; ResetMessage copies it
    /// back.
    /// </summary>
    static string _prevSendMessage;
    static string _sendMessage;
    /// <summary>
    /// Signed percent shared by all instances: negative when discharging or not charging, positive
    /// or zero in any other state.
    /// </summary>
    static int CurrentLevel;

    public BatteryStateInfo()
    {
        Battery.BatteryInfoChanged += Battery_BatteryInfoChanged;
    }

    public void GetInfo()
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            // A ChargeLevel of 0.875 becomes 87.5 and rounds away from zero to 88.
            var level = (int)Math.Round(Battery.ChargeLevel * 100, MidpointRounding.AwayFromZero);
            var powerSource = Battery.PowerSource;
            var state = Battery.State;

            // Only the side effects are used here: CurrentLevel is refreshed and BatteryLevel is
            // raised, while the returned band is discarded.
            GetCurrentState(level, state);

            switch (state)
            {
                case BatteryState.Unknown:
                    break;
                case BatteryState.Charging:
                    break;
                case BatteryState.Discharging:
                    break;
                case BatteryState.Full:
                    break;
                case BatteryState.NotCharging:
                    break;
                case BatteryState.NotPresent:
                    break;
            }

            switch (powerSource)
            {
                case BatteryPowerSource.Unknown:
                    break;
                case BatteryPowerSource.Battery:
                    break;
                case BatteryPowerSource.AC:
                    break;
                case BatteryPowerSource.Usb:
                    break;
                case BatteryPowerSource.Wireless:
                    break;
            }
        });
    }

    void Battery_BatteryInfoChanged(object sender, BatteryInfoChangedEventArgs e)
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            var level = (int)Math.Round(e.ChargeLevel * 100, MidpointRounding.AwayFromZero);
            var state = e.State;
            var powerSource = e.PowerSource;

            LowBatteryEvent(level, state);
        });
    }


    StateBatteryType GetCurrentState(int level, BatteryState state)
    {
        // Starts from the stored band so that, if the lambda throws, the previous band is returned
        // unchanged.
        StateBatteryType stateBattery = CurrentState;
        TryCatchMethod.ActionTryCatch(() =>
        {
            if (state == BatteryState.Discharging || state == BatteryState.NotCharging)
            {
                CurrentLevel = -level;
            }
            else
            {
                CurrentLevel = level;
            }

            // Upper bounds are inclusive: 5 gives Alarm, 6 gives Low_10, 37 gives Normal_40 and
            // anything above 90 gives Normal_100.
            if (level <= 5)
                stateBattery = StateBatteryType.Alarm;
            else if (level <= 10)
                stateBattery = StateBatteryType.Low_10;
            else if (level <= 15)
                stateBattery = StateBatteryType.Low_15;
            else if (level <= 20)
                stateBattery = StateBatteryType.Low_20;
            else if (level <= 30)
                stateBattery = StateBatteryType.Normal_30;
            else if (level <= 40)
                stateBattery = StateBatteryType.Normal_40;
            else if (level <= 50)
                stateBattery = StateBatteryType.Normal_50;
            else if (level <= 60)
                stateBattery = StateBatteryType.Normal_60;
            else if (level <= 70)
                stateBattery = StateBatteryType.Normal_70;
            else if (level <= 80)
                stateBattery = StateBatteryType.Normal_80;
            else if (level <= 90)
                stateBattery = StateBatteryType.Normal_90;
            else
                stateBattery = StateBatteryType.Normal_100;
        });

        // Raised on every call with the signed level, even when the band is unchanged.
        EventManager.BatteryLevel?.Invoke(CurrentLevel);

        return stateBattery;
    }

    public static void ResetMessage()
    {
        // Makes the next MessageBattery call compare against the older message. For example, after
        // M is first returned (prev null, send M), this sets _sendMessage to null, so the next
        // build of M is returned again.
        _sendMessage = _prevSendMessage;
    }

    public static void Clear()
    {
        // With both cleared, the next MessageBattery call that is not disabled always returns a
        // message.
        _sendMessage = null;
        _prevSendMessage = null;
    }

    public static string MessageBattery
    {
        get
        {
            var message = string.Empty;

            TryCatchMethod.ActionTryCatch(() =>
            {

                if (Disable)
                    return;

                _prevSendMessage = _sendMessage;
                message += "batteryLevel=";
                // "low" covers -20 to 0: discharging at 20 percent or less, or exactly 0 while
                // charging. Discharging at 15 gives "batteryLevel=low;15\r\n", while charging at
                // 15 gives "normal".
                message += CurrentLevel <= 0 && CurrentLevel >= -20 ? "low" : "normal";
                message += ";" + Math.Abs(CurrentLevel) + "\r\n";
                _sendMessage = message;

                // A message identical to the previous one is suppressed, so repeated reads return
                // text only when the level or its sign has changed.
                if (_prevSendMessage == _sendMessage)
                    message = string.Empty;
            });

            return message;
        }
    }

    void LowBatteryEvent(int level, BatteryState state)
    {
        TryCatchMethod.ActionTryCatch(() =>
        {
            var stateBattery = GetCurrentState(level, state);

            // Same band as before, so there is nothing to report.
            if (CurrentState == stateBattery)
            {
                CurrentState = stateBattery;
                return;
            }

            CurrentState = stateBattery;

            // Raised only when the band changes, carrying the signed level. For example, a drop
            // from 21 to 20 moves Normal_30 to Low_20.
            EventManager.BatteryEvent?.Invoke(CurrentLevel);
        });
    }
}
