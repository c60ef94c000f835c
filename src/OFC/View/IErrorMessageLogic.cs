using Engine.Wrapper;

namespace OFC.View
{
	/// <summary>
	/// Turns an error code into the error labels of one screen.
	/// </summary>
	public interface IErrorMessageLogic
	{
		void SetLabel(ErrorWrapper.ErrCode code);
	}
}
