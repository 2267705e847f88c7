/// <summary>
/// Declares one parameterless ResetColliders method for implementers.
/// </summary>
public interface IResetColliders
{
	void ResetColliders ();
}
