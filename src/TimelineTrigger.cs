/*
 * Runs a time-driven trigger: Evaluate is called repeatedly with the current time and invokes the
 * MarkListener delegates when the trigger fires. Between calls, lastTime, changeDone and
 * firedCount hold the state that detects backward movement, stops further firing or rearms the
 * trigger. Annotation triggers treat Time to Value as a window, while other types fire Value once
 * time passes Time, limited by RepeatCount.
 */
using System.Runtime.Serialization;

[DataContract]
public partial class TimelineTrigger
{
    /// <summary>
    /// Time from the previous Evaluate call. A smaller new time means the time moved backward.
    /// </summary>
    private float lastTime;
    /// <summary>
    /// Recorded each time a repeating trigger rearms, and reported by ToString.
    /// </summary>
    private float resetFcTime;
    private int resetFcCount;

    [DataMember]
    public float Time { get; private set; }

    [DataMember]
    public float Value { get; private set; }

    [DataMember]
    public int RepeatCount { get; private set; }

    [IgnoreDataMember]
    public int firedCount { get; private set; }

    /// <summary>
    /// Without DataMember this is not serialized under DataContract, so listeners must be added
    /// again after deserializing.
    /// </summary>
    public MarkListener OnChangeOccurs { get; private set; }

    [IgnoreDataMember]
    public bool changeDone { get; private set; }

    [DataMember]
    public float[] Offsets { get; private set; }

    [DataMember]
    public string ExtraData { get; private set; }

    public TimelineTrigger(MarkType type, float time, float value, int repeatCount = 0, bool changeDone = false, int firedCount = 0, float[] offsets = null, string extraData = null)
    {
        Time = time;
        Value = value;
        Type = type;
        RepeatCount = repeatCount;
        this.changeDone = changeDone;
        this.firedCount = firedCount;
        Offsets = offsets;
        ExtraData = extraData;
    }

    public void AddListener(MarkListener listener)
    {
        OnChangeOccurs += listener;
    }

    public void RemoveListener(MarkListener listener)
    {
        OnChangeOccurs -= listener;
    }

    public void ClearListeners()
    {
        OnChangeOccurs = null;
    }

    public void Evaluate(float time)
    {
        // For JumpForward, Value acts as a time limit: once reached, the trigger is marked done and
        // stops firing.
        if (Type == MarkType.JumpForward && time >= Value) {
            changeDone = true;
        }
        if (Type == MarkType.Loop) {
            // A Loop stops firing once time is more than half a second past Time. It rearms when
            // time moves backward below Value.
            if (time > Time + 0.5f && !changeDone) {
                changeDone = true;
                firedCount = 0;
            }
            if (time < lastTime && time < Value && changeDone) {
                changeDone = false;
                firedCount = 0;
            }
        }
        if (Type == MarkType.Annotation) {
            // The window is half-open, [Time, Value). Entry reports 2 when time moved backward and
            // 1 otherwise.
            if (time >= Time && time < Value) {
                if (OnChangeOccurs != null) {
                    if (time < lastTime) {
                        OnChangeOccurs(2f, Offsets, ExtraData);
                    } else {
                        OnChangeOccurs(1f, Offsets, ExtraData);
                    }
                    changeDone = true;
                }
            } else if ((time < Time || time >= Value) && changeDone) {
                changeDone = false;
                if (OnChangeOccurs != null) {
                    OnChangeOccurs(-1f, Offsets, ExtraData);
                }
            }
            lastTime = time;
        } else {
            if (time > Time && !changeDone) {
                if (OnChangeOccurs != null) {
                    // Worked example with RepeatCount 2: firedCount goes 1 and then 2 with two
                    // calls, then 3 with no call, and 3 > 2 marks it done. With 0 it fires once.
                    if (firedCount < RepeatCount || RepeatCount <= 0) {
                        OnChangeOccurs(Value, Offsets, ExtraData);
                    }
                    // Without a listener firedCount stays 0, so RepeatCount 0 never becomes done.
                    firedCount++;
                }
                if (firedCount > RepeatCount) {
                    changeDone = true;
                }
            } else if (time < Time && RepeatCount <= 0) {
                changeDone = false;
            }
            // Every call with time below Value rearms a repeating trigger and resets its count.
            if (RepeatCount > 0 && time < Value) {
                changeDone = false;
                firedCount = 0;
                resetFcTime = time;
                resetFcCount++;
            }
            lastTime = time;
        }
    }

    public override bool Equals(object other)
    {
        if (other == null) {
            return false;
        }
        var obj = other as TimelineTrigger;
        // Offsets, ExtraData and runtime state are not compared.
        return obj != null && obj.Time == Time && obj.Value == Value && obj.Type == Type && obj.RepeatCount == RepeatCount;
    }

    public override int GetHashCode()
    {
        return base.GetHashCode();
    }

    public override string ToString()
    {
        return string.Format("Type: {0}  Time: {1}  Value: {2}  RepeatCount: {3}  changeDone: {4}  firedCount: {5} resetFcTime: {6}  resetFcCount: {7}", Type, Time, Value, RepeatCount, changeDone, firedCount, resetFcTime, resetFcCount);
    }
}
