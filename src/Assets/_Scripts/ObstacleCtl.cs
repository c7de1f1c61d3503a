using UnityEngine;
using System.Collections;


public class ObstacleCtl : MonoBehaviour 
{
	public eCellType ObstacleType;



	//данные
	private Transform tr;
	private GameObject go;
	public AudioCtl cAudioCtl;
	public HP_ctl cHPCtl;
	private Rigidbody Rigi;
	private Animator cAnim;
	private DamagerCtl cDamagerCtl;

	public float AnimTime = 2;
	public bool RandomAnim;

	public Room ObstacleRoom;


	public GameObject goExpl;


	//init
	public void Init(Room cRoom)
	{
		tr = transform;
		go = gameObject;
		ObstacleRoom = cRoom;

		cAnim = go.GetComponent<Animator>();
		Rigi = go.GetComponent<Rigidbody>();
		cHPCtl = go.GetComponent<HP_ctl>();
		cAudioCtl = go.GetComponent<AudioCtl>();
		cDamagerCtl = go.GetComponent<DamagerCtl>();



		// Max HP becomes the average with the weapon's BaseMobHP, e.g. 100 and 300 give 200.
		if(cHPCtl != null)
		if(GV.MyHero.CurrWeapon != null)
		{
			cHPCtl.maxHP += GV.MyHeroWeapon.BaseMobHP;
			cHPCtl.maxHP /= 2;

			cHPCtl.currHP = cHPCtl.maxHP;
			cHPCtl.ChangeHP(0);
		}


		if(cDamagerCtl!=null)
		if(GV.MyHero.CurrWeapon != null)
		if(cHPCtl != null)
		{
			// This must follow the HP step. It adds the averaged maxHP, e.g. 10 + 200 = 210.
			cDamagerCtl.BaseDamage += (int)cHPCtl.maxHP;
		}
		


		//запуск таймера
		StartCoroutine(CalcTimer());

	}
	
	
	
	//таймер преостановки опасности
	IEnumerator CalcTimer()
	{
		// The random start delay keeps obstacles from toggling in step.
		if(RandomAnim)yield return new WaitForSeconds(Random.Range(0, AnimTime));
		
		bool enabl = false;
		bool bInWork = true;
		while(true)
		{
			//если в игре, то начинаем действие
			bInWork = true;
			// The state flips only while working, so a paused obstacle resumes where it stopped.
			if(GV.GameStatus != tStatus.run)bInWork = false;

			//если комната не включена, то выключаем опасность!!! но оставляем на время
			if(ObstacleRoom != null)
			if(ObstacleRoom != GV.cDungeon.CurrentRoom)
			{
				bInWork = false;
				if(cAnim!=null)cAnim.enabled = false;
			}
			else
			{
				if(cAnim!=null)cAnim.enabled = true;
			}

			//если убита
			if(cHPCtl != null)
			if(cHPCtl.killed)bInWork = false;


			//запуск анимации
			if(bInWork&&(cAnim!=null))
			{
				if(enabl)
				{
					//оживление опасного препятствия
					cAnim.SetInteger("Enabl", 1);
					if(cAudioCtl!=null)cAudioCtl.PlayStart(0.2f);
				}
				else
				{
					//уничтожение опасного препятствия
					cAnim.SetInteger("Enabl", 0);
				}

				if(RandomAnim)cAnim.SetFloat("RandomVal", Random.Range(0f, AnimTime));

				
				// The first working tick sends 0, since enabl starts false.
				enabl = !enabl;
			}

			yield return new WaitForSeconds(AnimTime);
			
		}
	}
	
	
	
	
	//события
	void OnTriggerEnter(Collider TargetCol)
	{
		//не работает в паузе
		if(GV.GameStatus != tStatus.run)return;
		
		//если комната не включена, то выключаем опасность!!! но оставляем на время
		if(ObstacleRoom != null)
		if(ObstacleRoom != GV.cDungeon.CurrentRoom)
		{
			return;
		}
		


		//если попадает в героя или монстра
		if(TargetCol.gameObject.CompareTag("MonsterBody") || TargetCol.gameObject.CompareTag("Hero"))
		{
			CurseCtl rCurse = TargetCol.gameObject.GetComponent<CurseCtl>();
			HP_ctl rHP = TargetCol.gameObject.GetComponent<HP_ctl>();


			//базовый урон препятствия
			int rDam = cDamagerCtl != null ? cDamagerCtl.BaseDamage : 0;


			//если это игрок, то урон зависит от уровня и здоровья героя
			if(TargetCol.gameObject.CompareTag("Hero"))
			{
				// The hero's damage ignores BaseDamage and uses integer division. Example:
				// CurrLevel 4 and MaxHP 14 give (1+1+2)*50 = 200.
				rDam = (GV.vSave.CurrLevel/3+1+GV.MyHero.HeroParam.MaxHP/7)*50;
			}
			

			//оглушение шипами
			if(rHP != null && rCurse != null && ObstacleType == eCellType.Spikes)
			{
				rCurse.CurseStart(rDam,tCurse.stun,Color.green,1,eSkill.None);
			}

			
			if(rHP != null && ObstacleType == eCellType.Killer)
			{
				//kill ANIM
				cAnim.SetTrigger("DoKill");
				
				
				// The amount is three quarters of the target's maxHP, e.g. 400 gives 300.
				rHP.ChangeHP((int)(rHP.maxHP * 3f/4));
			}
			
			
			//отравление
			if(rCurse!=null && ObstacleType == eCellType.Poison)
			{
				rCurse.CurseStart(rDam,tCurse.poison,Color.green,4,eSkill.None);
			}



			//скольжение по льду
			Rigidbody rR = TargetCol.gameObject.GetComponent<Rigidbody>();
			if(rCurse!=null && rR != null && ObstacleType == eCellType.Ice)
			{
				// Velocity is read before the slide curse starts and then reapplied at 1.2x, e.g.
				// 5 becomes 6.
				Vector3 cV = rR.velocity;
				rCurse.CurseStart(0,tCurse.slide,Color.yellow,1.5f,eSkill.None);

				//для плавного эффекта
				rR.velocity = cV*1.2f;
			}

		}
	}
}


public class ObstacleDamageCtl : MonoBehaviour 
{
	public Sprite Damage_in;
	public Sprite Damage_out;
	public SpriteRenderer Damage_state;
	
	private Animator cAnim;
	private bool DoDamage = false;

	// Use this for initialization
	private void Start () 
	{
		cAnim = gameObject.GetComponent<Animator>();
	}
	
	
	private void FixedUpdate()
	{
		// The animator bool is set only when the state changes, not every physics step.
		if(GV.GameStatus != tStatus.run)
		{
			if(DoDamage)
			{
				cAnim.SetBool("Damage", false);
				DoDamage = false;
			}
			return;
		}
		
		if(!DoDamage)
		{
			cAnim.SetBool("Damage", true);
			DoDamage = true;
		}
	}
}




public class tRoomObj
{
//собственные данные
	public Room parent;
	/// <summary>
	/// Grid coordinates inside the parent room.
	/// </summary>
	public int x;
	public int y;
	public eCellType TypeRoomObj;
	
	
	//конструктор
	public tRoomObj(Room _parent, int _x, int _y)
	{
		this.x = _x;
		this.y = _y;
		this.parent = _parent;
	}
}
