// Stand-in for the Google Analytics v3 plugin's EventHitBuilder: the fields of one event hit.
public class EventHitBuilder
{
    internal string category, action, label;
    internal long value;

    public void SetEventCategory(string category) { this.category = category; }
    public void SetEventAction(string action) { this.action = action; }
    public void SetEventLabel(string label) { this.label = label; }
    public void SetEventValue(long value) { this.value = value; }
}
