/*
 * Builds a defensive formation in the scene from stored formation data and reports where the
 * camera and goalkeeper should go for it. createFormation replaces any previous formation with a
 * new root object holding one defender per stored position. Each defender faces along the camera's
 * yaw and is set up with the given team. The win and lose animations act on the latest formation's
 * defenders, so a formation must be built before either is called.
 */
using UnityEngine;

/// <summary>
/// The value createFormation returns: the camera pose and goalkeeper position read from the
/// formation data.
/// </summary>
public class CameraPosition
{
	public Vector3 cameraPosition;
	public Quaternion cameraRotation;
	public Vector3 goalkeeperPosition;
}

public class FormationManager : MonoBehaviour
{
	public static float timeAttackGKSpeed = 3f;
	public static float timeAttackGKSideSpeed = 3f;
	public static float timeAttackGKDiveLength = 0.5f;
	public static float timeAttackGKReadTime = 0.05f;
	
	public static string[,] TimeAttackFormationIds = new string[,]{{"Formation_03_01","Formation_04_01","Formation_03_02",
						  "Formation_04_02","Formation_03_01","Formation_04_01"},
						  {"Formation_01_03","Formation_02_03","Formation_03_03",
						  "Formation_01_04","Formation_02_04","Formation_03_04"},
						  {"Formation_01_05","Formation_02_05","Formation_03_05",
						  "Formation_01_06","Formation_02_06","Formation_03_06"},
		};
		
		
	public static string[,] TimeAttackCameraIds = new string[,]{{"Camera_01","Camera_01","Camera_02",
		"Camera_02","Camera_01","Camera_01"},
		{"Camera_03","Camera_03","Camera_03",
		"Camera_04","Camera_04","Camera_04"},
		{"Camera_05","Camera_05","Camera_05",
		"Camera_06","Camera_06","Camera_06"},
	};

	public GameObject defenderPrefab;
	
	public Transform cameraTransform;
	
	private GameObject currentFormation;
	
	private Defender[] defenders;

	public CameraPosition createFormation(string formationId, string cameraId, TeamConfig teamConfig)
	{
		if (null != currentFormation)
		{
			// Destroying the old root also removes its child defenders, so only one formation
			// exists at a time.
			Destroy(currentFormation);
		}
		
		currentFormation = new GameObject("Formation");
		
		FormationData formationData = FormationsStore.retrieveFormationAndCameraById(formationId, cameraId);
		CameraPosition cameraPosition = new CameraPosition();
		cameraPosition.cameraPosition = formationData.cameraPosition;
		cameraPosition.cameraRotation = formationData.cameraRotation;
		cameraPosition.goalkeeperPosition = formationData.goalkeeperPosition;
		
		defenders = new Defender[formationData.positions.Length];
		for (int i = 0; i < formationData.positions.Length; i++)
		{
			Defender defender = (Instantiate(defenderPrefab) as GameObject).GetComponent<Defender>();
			defender.transform.position = formationData.positions[i];
			defender.transform.parent = currentFormation.transform;
			// Only the camera's yaw is used, so defenders stand upright facing the same way as the
			// camera.
			defender.transform.rotation = Quaternion.Euler(0, cameraPosition.cameraRotation.eulerAngles.y, 0);
			defender.init(teamConfig);
			defenders[i] = defender;
		}
		
		return cameraPosition;
	}
	
	public void playWinAnimation()
	{
		for (int i = 0; i < defenders.Length; i++)
		{
			defenders[i].win();
		}
	}
	
	public void playLoseAnimation()
	{
		for (int i = 0; i < defenders.Length; i++)
		{
			defenders[i].lose();
		}
	}

}
