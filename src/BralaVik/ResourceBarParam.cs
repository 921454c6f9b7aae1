/*
 * Resource bar settings: a go-back action whose null value hides the close button, a title, a
 * payload, and IsReplace, which on refresh chooses between replacing all settings and copying only
 * UserData.
 */
namespace BralaVik
{
	public class ResourceBarParam
	{
		public System.Action GobackAction;
		public string Title;
		public object UserData;
		public bool IsReplace;
		public ResourceBarParam(string title, object userData, System.Action goback, bool isReplace = true)
		{
			GobackAction = goback;
			UserData = userData;
			Title = title;
			IsReplace = isReplace;
		}

		public ResourceBarParam(string title, object userData, bool isReplace = true) : this(title, userData, null, isReplace)
		{

		}

		public ResourceBarParam(object userData, bool isReplace = true) : this(string.Empty, userData, isReplace)
		{
			
		}
	}
}
