
// 스킬 드레그 EVENT

public class EventValue_SkillUseCheck : EventTriggerSystem.EventValue
{
	public int UnitKind;
	
	public override void SetValue(params object[] values)
	{
		// values[0] must be a boxed int; any other boxed type makes this cast throw.
		UnitKind = (int)values[0];
	}
}
