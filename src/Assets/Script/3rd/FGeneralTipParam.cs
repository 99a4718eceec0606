/// <summary>
/// Holds the data for a general tip dialog. The constructor that takes a level id always shows the
/// confirm button; the other lets the caller choose and leaves levelId null.
/// </summary>
public class FGeneralTipParam {
	public string title { get; private set; }
	public string content { get; private set; }
	public bool showSureBtn { get; private set; }

	public string levelId { get; private set; }

	public FGeneralTipParam(string s_title, string s_content, string level_id) {
		title = s_title;
		content = s_content;
		showSureBtn = true;
		levelId = level_id;
	}

	public FGeneralTipParam(string s_title, string s_content, bool isShowSureBtn) {
		title = s_title;
		content = s_content;
		showSureBtn = isShowSureBtn;
	}

}
