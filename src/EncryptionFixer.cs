/// <summary>
/// Repairs stored values that an earlier encryption left unreadable. Every value is written and
/// read with the one cipher in EncryptionHelper, so there is never anything to repair.
/// </summary>
public class EncryptionFixer
{
	private static EncryptionFixer _instance;

	public static EncryptionFixer Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new EncryptionFixer();
			}
			return _instance;
		}
	}

	public bool NeedFix()
	{
		return false;
	}

	public void FixError()
	{
	}

	public bool IsFixing()
	{
		return false;
	}
}
