/*
 * Plays cry, happy or miss as a flip-book on a UISprite, advancing one sprite name each time
 * `frame` seconds of real time pass. ChangeState picks the sequence and restarts its counters, and
 * ShowSpriteAnim makes the sprite visible. Update hides it again after as many frame steps as the
 * sequence has names. Awake stores the instance in the static Instance field.
 */
using UnityEngine;

public class PlayAnim : MonoBehaviour {
	
	public static PlayAnim Instance;
	/// <summary>
	/// Seconds between frame steps, measured against realtimeSinceStartup so Time.timeScale has no
	/// effect.
	/// </summary>
	public float frame;
	private float lastTime;
	/// <summary>
	/// A repeated name holds that image for an extra step.
	/// </summary>
	private string[] spriteNames_Miss = {"miss_01", "miss_02", "miss_03", "miss_03", "miss_04", "miss_04", 
										"miss_05", "miss_05", "miss_06", "miss_06", "miss_07", "miss_07", "miss_07"};
	private string[] spriteNames_Happy = {"happy_01", "happy_02", "happy_03", "happy_04", "happy_05", "happy_06", "happy_07", "happy_08", 
		                                "happy_01", "happy_02", "happy_03", "happy_04", "happy_05", "happy_06", "happy_07", "happy_08"};
	private string[] spriteNames_Cry = {"cry_1", "cry_2", "cry_3", "cry_4", "cry_5", "cry_6",
										"cry_1", "cry_2", "cry_3", "cry_4", "cry_5", "cry_6"};
	private string[] spriteNames;
	private int i = 0;
	/// <summary>
	/// Frame steps since the last ChangeState or hide; i is the position in the sequence.
	/// </summary>
	private int flag = 0;

	void Awake()
	{
		Instance = this;
	}

	// Use this for initialization
	void Start () 
	{
		lastTime = Time.realtimeSinceStartup;
		GetComponent<UISprite>().gameObject.SetActive(false);
	}

	public void ChangeState(StateEnum st)
	{
		i = 0;
		flag = 0;

		switch(st)
		{
			case StateEnum.kCry:
				spriteNames = spriteNames_Cry;
				break;
			case StateEnum.kHappy:
				spriteNames = spriteNames_Happy;
				break;
			case StateEnum.kMiss:
				spriteNames = spriteNames_Miss;
				break;
			default:
				break;
		}
	}

	// Update is called once per frame
	void Update () 
	{
		if(spriteNames != null)
		{
			if(Time.realtimeSinceStartup - lastTime > frame)
			{
				lastTime = Time.realtimeSinceStartup;

				GetComponent<UISprite>().spriteName = spriteNames[i];
				// Index wraps to 0 after the last name, so the next playback starts from the first
				// frame.
				if(i < spriteNames.Length - 1)
				{
					i++;
				}
				else
				{
					i = 0;
				}

				flag ++;
			}

			// After one full pass, e.g. 13 steps for miss, the sprite is hidden and the count
			// restarts.
			if(flag >= spriteNames.Length)
			{
				GetComponent<UISprite>().gameObject.SetActive(false);
				flag = 0;
			}
		}
	}

	public void ShowSpriteAnim()
	{
		GetComponent<UISprite>().gameObject.SetActive(true);
	}
}
