/*
 * Drives the quiz question area: header labels, question text or image, and two countdowns drawn
 * as number sprites. StartTimer with a count runs the pre-question countdown, whose expiry calls
 * EndCount and so the game manager's EndTimer. StartTimer with no arguments runs the answer
 * countdown, whose expiry calls EndCount_Quiz to start the animated grading dots. Both countdowns
 * run through QuizTimer, and m_isQuizTimer decides which sprite set and end handler apply. Most
 * public methods first stop m_GradeCoroutine so the dot animation cannot overwrite the text they
 * set.
 */
using UnityEngine;
using System.Collections;
using System.Text;

/// <summary>
/// 문제를 표시하는 
/// </summary>
public class QuizSurvival_QuestionPanel : MonoBehaviour
{
	public 	QuizSurvival_UI	ingameQuizUI;

	public 	UITable 	quizTable;
	public 	UILabel		lbQuestion;
	public 	UILabel		lbNo;
	public 	UILabel		lbCategory;
	public 	UILabel		lbExaminer;
	public 	UITexture	texQuizImage;
	public	UISprite	spLevel;
	public	UISprite	spQuestionCount;
	
	public UnityEngine.GameObject m_Loading;

	private readonly string strQuizCount = "popup_question_count";
	private readonly string strQuizLevel = "popup_question_lv";
	private readonly string strTimerCount = "chance_roulette_count";

	/// <summary>
	/// True only while the answer countdown is the active kind; set by StartTimer() and cleared by
	/// the counted StartTimer and by SetPause.
	/// </summary>
	private bool	m_isQuizTimer;
	/// <summary>
	/// Handle of the running QuizTimer, kept so a new countdown or StopCount can cancel it.
	/// </summary>
	private Coroutine CoQuizTimer;

	private StringBuilder	sbTimer = new StringBuilder(2);
	private	string			Temp	= string.Empty;
	
	/// <summary>
	/// Base text for Co_Grade: the grading text, or the survive-wait text after EndStatistics.
	/// </summary>
	private string m_GradeStr;
	private int m_GradeCount;
	private Coroutine m_GradeCoroutine;

	// -----------------------------------------------------
	public bool isEndCount
	{
		get; private set;
	}

	void Awake()
	{
		m_GradeStr = TextManager.Inst.GetText( TextEnum.QuizEvent_Panel3 );
		isEndCount = true;
		ReadyQuiz();
	}

	public void SettingQuestion( QUIZDATA data, int index )
	{
        if(m_GradeCoroutine != null)
        {
            this.StopCoroutine(m_GradeCoroutine);
        }
        m_Loading.SetActive( false );

        // Null data shows an error text and leaves the rest of the panel as it was.
        if( data == null )
        {
            lbQuestion.color = Color.black;
            lbQuestion.text = "Error!!";
            
            return;
        }

        texQuizImage.gameObject.SetActive( false );

        if( data.Image != null ) 
        {
            // Image questions need their texture already loaded in the manager's quizImage under
            // data.ID; if it is missing, the method logs and returns with the image hidden and the
            // question text unchanged.
            if( !IngameManager_QuizSurvival.instance.quizImage.ContainsKey( data.ID ) )
            {
                Debug.LogError("Not Quiz Image!!");
                return;
            }

            texQuizImage.gameObject.SetActive( true );
            texQuizImage.mainTexture = IngameManager_QuizSurvival.instance.quizImage[data.ID].texture;
        }

        quizTable.Reposition();
        lbQuestion.pivot = UIWidget.Pivot.Left;
        lbQuestion.color = Color.black;
        lbQuestion.text = data.Question;
    }
	
	public void RightanswerQuestion( QUIZDATA data, string answer, int objectiveAnswerIndex )
	{
        if(m_GradeCoroutine != null)
        {
            this.StopCoroutine(m_GradeCoroutine);
        }
        lbQuestion.pivot = UIWidget.Pivot.Center;

        if( data != null )
        {
            string str = string.Empty;

            // An index of -1 means no choice label; otherwise CustomFunction turns the index into
            // a prefix shown before the answer.
            if( objectiveAnswerIndex != -1 ) 
            {
                str = CustomFunction.GetQuizIndexToString(objectiveAnswerIndex);
            }

            lbQuestion.color = Color.black;
            // Fixed prefix, then the choice label, then the answer text.
            lbQuestion.text = string.Format("정답 : {0}{1}", str, answer);
        }
	}

	private void ReadyQuiz()
	{
        lbQuestion.pivot = UIWidget.Pivot.Center;
        lbQuestion.color = Color.white;
        lbQuestion.text = string.Empty;
        lbNo.text = string.Empty;
        lbExaminer.text = string.Empty;
        lbCategory.text = string.Empty;
		spLevel.spriteName = string.Empty;
		
        texQuizImage.gameObject.SetActive( false );
	}

	// -----------------------------------------
	public void StopCount()
	{
		// Stops the running countdown by its handle, then runs the end handler immediately.
		if( CoQuizTimer != null )
		{
			StopCoroutine( CoQuizTimer );
			CoQuizTimer = null;
		}
		
		// Ending early runs the same end handler as expiry, chosen by the current countdown kind.
		if( m_isQuizTimer )
		{
			EndCount_Quiz();
		}
		else
		{
			EndCount();
		}
	}

    public void SetPause()
    {
        if (m_GradeCoroutine != null)
        {
            this.StopCoroutine(m_GradeCoroutine);
        }
        lbQuestion.color = Color.black;
		
		string tempStr = TextManager.Inst.GetText( TextEnum.QuizEvent_Panel5 );
        lbQuestion.text = tempStr;

        // Pausing marks no answer countdown as running and shows loading with the question count
        // hidden.
        m_isQuizTimer = false;
        isEndCount = true;
        m_Loading.SetActive( true );
		spQuestionCount.gameObject.SetActive( false );
        
        texQuizImage.gameObject.SetActive( false );
        quizTable.Reposition();

    }
	// -----------------------------------------
	public void StartTimer( int _count, QUIZDATA data, int _index )
	{
        // Pre-question countdown: fills the header from data, shows the category text in the
        // question label and counts _count seconds down.
        if (m_GradeCoroutine != null)
        {
            this.StopCoroutine(m_GradeCoroutine);
        }
        lbQuestion.color = Color.white;
		string name = string.Empty;
		
        name = CustomFunction.GetQuizCategoryName(data.category);
		string category = TextManager.Inst.GetText( TextEnum.QuizEvent_Panel4, new string[]{name} );
		
        lbNo.text = "No. " + _index;
        lbExaminer.text = data.Examiner;
        lbCategory.text = name;
		// The level sprite name is the prefix plus the difficulty, e.g. difficulty 3 gives
		// popup_question_lv3.
		spLevel.spriteName = strQuizLevel + data.Difficulty;
		
        lbQuestion.text = category;
        m_Loading.SetActive( false );
        // Must be false before QuizTimer starts, because the coroutine reads it on every tick to
        // pick the sprite set and the end handler.
        m_isQuizTimer = false;
		spQuestionCount.gameObject.SetActive( true );
		spQuestionCount.spriteName = strTimerCount + _count;
		
		// Cancels any earlier countdown so two coroutines cannot both drive the sprite and both
		// fire an end handler.
		if( CoQuizTimer != null )
		{
			StopCoroutine( CoQuizTimer );
			CoQuizTimer = null;
		}
		
		CoQuizTimer = StartCoroutine( QuizTimer( _count ) );
		
		texQuizImage.gameObject.SetActive( false );
		quizTable.Reposition();
	}

	public void SetQuizData(QUIZDATA data, int _index)
	{
		spQuestionCount.gameObject.SetActive(false);
        lbQuestion.color = Color.white;
		string name = string.Empty;
		
        name = CustomFunction.GetQuizCategoryName(data.category);
		string category = TextManager.Inst.GetText( TextEnum.QuizEvent_Panel4, new string[]{name} );
		
        lbNo.text = "No. " + _index;
        lbExaminer.text = data.Examiner;
        lbCategory.text = name;
		spLevel.spriteName = strQuizLevel + data.Difficulty;
		
        lbQuestion.text = category;
        m_Loading.SetActive( false );
        texQuizImage.gameObject.SetActive( false );
		quizTable.Reposition();
	}
	
	// --------------------------------------------------
	public void StartTimer()
	{
        if (m_GradeCoroutine != null)
        {
            this.StopCoroutine(m_GradeCoroutine);
        }
        // The answer countdown lasts a fixed 10 seconds; isEndCount stays false until
        // EndCount_Quiz or SetPause sets it back.
        m_isQuizTimer	= true;
        isEndCount		= false;
		
		spQuestionCount.gameObject.SetActive(true);
        spQuestionCount.spriteName = strQuizCount + 10;
		
        ingameQuizUI.StopSound( true );
        ingameQuizUI.PlaySound("QZ_Timer",false,true,true);
		
		if( CoQuizTimer != null )
		{
			StopCoroutine( CoQuizTimer );
			CoQuizTimer = null;
		}
		
		CoQuizTimer = StartCoroutine( QuizTimer( 10 ) );
	}
	
	private IEnumerator QuizTimer( int count )
	{
		// The deadline is fixed once from TimeManager's clock, so slow frames skip visible steps
		// instead of stretching the countdown.
		var nextCount = TimeManager.GetDateTime().AddSeconds( count );
		// -1 never matches a real second, so the first frame always draws.
		var currntCount = -1;

		while( true )
		{
			var span = nextCount - TimeManager.GetDateTime();
			if ( span.Ticks < 0)
			{
				if( m_isQuizTimer )
				{
					spQuestionCount.spriteName = strQuizCount + 0;
					EndCount_Quiz();
				}
				else
				{
					spQuestionCount.spriteName = strTimerCount + 0;
					EndCount();
				}
				
				yield break;
			}
			
			// The sprite shows the truncated seconds left plus one. With count 10, 9.4 s left
			// shows 10 and 0.3 s left shows 1; the zero sprite appears and the end handler runs
			// only when the span turns negative.
			if( (int)span.TotalSeconds != currntCount )
			{
				currntCount = (int)span.TotalSeconds;
				
				sbTimer.Length	= 0;
				sbTimer.Append(currntCount+1);
 
				if( m_isQuizTimer )
				{
					spQuestionCount.spriteName = strQuizCount + sbTimer;
				}
				else
				{
					spQuestionCount.spriteName = strTimerCount + sbTimer;
				}
			}
			
			yield return null;
		}
	}
	
	private void EndCount_Quiz()
	{
        if (m_GradeCoroutine != null)
        {
            this.StopCoroutine(m_GradeCoroutine);
        }
        lbQuestion.pivot = UIWidget.Pivot.Center;

		ingameQuizUI.StopSound( true );
		isEndCount	= true;
        spQuestionCount.gameObject.SetActive (false);

        m_Loading.SetActive( true );
        lbQuestion.color = Color.black;

        // Reloaded because EndStatistics may have replaced m_GradeStr with the survive-wait text;
        // the count resets so the dots start at one.
        m_GradeStr = TextManager.Inst.GetText(TextEnum.QuizEvent_Panel3);
        m_GradeCount = 0;

        m_GradeCoroutine = this.StartCoroutine(Co_Grade());
        ingameQuizUI.PlaySound("QZ_Choose", false, false, true);
	}
	
	private void EndCount()
	{
        if (m_GradeCoroutine != null)
        {
            this.StopCoroutine(m_GradeCoroutine);
        }
        spQuestionCount.gameObject.SetActive (false);

		// Hands control back to the game manager; the pre-question countdown gets no grading
		// animation.
		IngameManager_QuizSurvival.instance.EndTimer();
	}

	//------------------------------------------------------------------

    private IEnumerator Co_Grade()
    {

        // Runs until another method stops it, showing one, two, then three dots every 0.5 s; case
        // 2 sets -1 so the increment returns the count to 0.
        while(true)
        {
            switch (m_GradeCount)
            {
                case 0:
                    {
                        lbQuestion.text = m_GradeStr + ".";
                    }
                    break;
                case 1:
                    {
                        lbQuestion.text = m_GradeStr + "..";
                    }
                    break;
                case 2:
                    {
                        lbQuestion.text = m_GradeStr + "...";
                        m_GradeCount = -1;
                    }
                    break;
            }
            m_GradeCount++;
            yield return Yielders.GetSecond(0.5f);
        }
    }

    public void EndStatistics()
    {
        if (m_GradeCoroutine != null)
        {
            this.StopCoroutine(m_GradeCoroutine);
        }
        // Reuses the dot animation with the survive-wait text, starting from one dot.
        m_GradeStr = TextManager.Inst.GetText(TextEnum.QuizEvent_SurviveWait);
        m_GradeCount = 0;
        m_GradeCoroutine = this.StartCoroutine(Co_Grade());
    }

    public void StartStatistics()
    {
        if (m_GradeCoroutine != null)
        {
            this.StopCoroutine(m_GradeCoroutine);
        }
        // Stops the dots and clears the question text while statistics are shown.
        lbQuestion.text = string.Empty;
    }
}
