/// <summary>
/// Declares audio sub-item pick modes and types, and two interfaces that expose a registered base
/// class type and a singleton flag.
/// </summary>
public enum AudioPickSubItemMode
{
	Disabled = 0,
	Random = 1,
	RandomNotSameTwice = 2,
	Sequence = 3,
	SequenceWithRandomStart = 4,
	AllSimultaneously = 5,
	TwoSimultaneously = 6,
	StartLoopSequenceWithFirst = 7,
	RandomNotSameTwiceOddsEvens = 8
}

public enum AudioSubItemType
{
	Clip = 0,
	Item = 1
}

public interface IRegisteredComponent
{
	System.Type GetRegisteredComponentBaseClassType();
}

internal interface ISingletonMonoBehaviour
{
	bool isSingletonObject { get; }
}
