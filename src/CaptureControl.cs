using UnityEngine;

/// <summary>
/// 촬영 화면 (Prefabs/UIs/Capture). 부른 화면이 촬영 버튼을 숨기고 이 오버레이를 띄운다.
/// 닫을 때 (닫기 버튼 또는 뒤로 가기) setOnClose 로 받은 함수를 불러 버튼을 되살리고 스스로 없어진다.
/// </summary>
public class CaptureControl : MonoBehaviour
{
	public delegate void OnClose();

	private OnClose onClose;
	private bool bl_Close;

	void Awake()
	{
		BackKeyControl.AddClose(delegate () { Close(); });
	}

	public void setOnClose(OnClose onClose)
	{
		this.onClose = onClose;
	}

	/// <summary> 닫기 버튼 </summary>
	public void OnClickClose()
	{
		BackKeyControl.RemoveLastClose();
		Close();
	}

	private void Close()
	{
		if (bl_Close)
			return;
		bl_Close = true;
		if (onClose != null)
			onClose();
		Destroy(gameObject);
	}
}
