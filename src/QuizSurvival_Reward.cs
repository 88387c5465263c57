/*
 * Shows a reward amount as seven digit sprites and a user count as four, and counts the digits
 * toward new values. SetInfo_Immediately stops any animation and snaps both values. SetInfo skips
 * unchanged values, snaps when the reward is zero, and otherwise stores new targets and starts
 * AddValue. AddValue moves the user count first and then the reward, each over at most 40 steps of
 * 0.05 s with its effect tween shown. SetSprite always draws the displayed values, never the
 * targets.
 */
using UnityEngine;
using System.Collections;

public class QuizSurvival_Reward : MonoBehaviour 
{
    public TweenAlpha Effect1;
    public TweenAlpha Effect2;

    public UISprite[] m_Reward;
    public UISprite[] m_User;

    /// <summary>
    /// Target values the display is heading for.
    /// </summary>
    private uint m_RewardValue;
    private uint m_UserValue;

    /// <summary>
    /// Values currently drawn; they equal the targets once AddValue finishes or after a snap.
    /// </summary>
    private uint m_NowRewardValue;
    private uint m_NowUserValue;

    /// <summary>
    /// Scratch values for SetSprite's digit split; AddValue's local temp2 shadows this field.
    /// </summary>
    private uint temp1;
    private uint temp2;

    private Coroutine Co_Coroutine;


    public void SetInfo_Immediately( uint _reward, uint _user )
    {
        if( Co_Coroutine != null )
        {
            StopCoroutine( Co_Coroutine );
            Co_Coroutine = null;
        }
        m_RewardValue = _reward;
        m_NowRewardValue = _reward;

        m_UserValue = _user;
        m_NowUserValue = _user;

        SetSprite();
    }

    public void SetInfo( uint _reward, uint _user )
    {        
        if( _reward == m_RewardValue
         && _user == m_UserValue )
        {
            return;
        }

        // A zero reward skips the animation and snaps both values.
        if( _reward == 0 )
        {
            SetInfo_Immediately( _reward, _user );
            return;
        }

        if( Co_Coroutine != null )
        {
            StopCoroutine( Co_Coroutine );
            Co_Coroutine = null;
        }
        m_RewardValue = _reward;
        m_UserValue = _user;

        // Redraws the current values; the digits move only as AddValue advances them.
        SetSprite();


        Co_Coroutine = StartCoroutine( AddValue() );
    }

    IEnumerator AddValue()
    {
        float temp = 0;
        float temp2 = 0;
        int count = 0;
        
        Effect2.enabled = false;
        Effect2.gameObject.SetActive( false );
        if( m_UserValue != m_NowUserValue )
        {
            Effect1.gameObject.SetActive( true );
            Effect1.PlayForward();
            count = 0;
            // The uint difference wraps, and the int cast restores its sign. With a displayed 100
            // and a target of 20, the difference is -80, so each step is 80/40 = 2.
            temp = Mathf.Abs( (int)(m_NowUserValue - m_UserValue) ) / 40.0f;
            temp2 = m_NowUserValue;
            // The float accumulator is rounded at each step, and the loop stops early once the
            // shown value reaches the target.
            while( count != 40 )
            {
                if( m_NowUserValue > m_UserValue )
                {
                    temp2 -= temp;
                    m_NowUserValue = (uint)Mathf.Round( temp2 );
                }
                else
                {
                    temp2 += temp;
                    m_NowUserValue = (uint)Mathf.Round( temp2 );
                }
                count++;
                SetSprite();

                if(m_NowUserValue == m_UserValue)
                {
                    break;
                }
                yield return Yielders.GetSecond( 0.05f );
            }
            // Forcing the target removes any rounding drift left after 40 steps.
            m_NowUserValue = m_UserValue;
            SetSprite();

            Effect1.enabled = false;
            Effect1.gameObject.SetActive( false );
        }

        if( m_RewardValue != m_NowRewardValue )
        {
            Effect2.gameObject.SetActive( true );
            Effect2.PlayForward();
            count = 0;
            temp = Mathf.Abs( (int)(m_NowRewardValue - m_RewardValue) ) / 40.0f;
            temp2 = m_NowRewardValue;
            while( count != 40 )
            {
                if( m_NowRewardValue > m_RewardValue )
                {
                    temp2 -= temp;
                    m_NowRewardValue = (uint)Mathf.Round( temp2 );

                }
                else
                {
                    temp2 += temp;
                    m_NowRewardValue = (uint)Mathf.Round( temp2 );
                }
                SetSprite();
                count++;

                if(m_NowRewardValue == m_RewardValue)
                {
                    break;
                }
                yield return Yielders.GetSecond( 0.05f );
            }
            m_NowRewardValue = m_RewardValue;
            SetSprite();

            Effect2.enabled = false;
            Effect2.gameObject.SetActive( false );
        }


        Co_Coroutine = null;
    }

    private void SetSprite()
    {
        // Splits the value into seven decimal digits, e.g. 1234567 draws 1,2,3,4,5,6,7. The first
        // slot receives value / 1,000,000, so it holds a single digit only below 10,000,000.
        temp1 = m_NowRewardValue / 1000000;
        temp2 = m_NowRewardValue % 1000000;
        m_Reward[0].spriteName = ResourcesFileDefine.Quiz_Survival.GetRewordString( temp1 );
        temp1 = temp2 / 100000;
        temp2 = temp2 % 100000;
        m_Reward[1].spriteName = ResourcesFileDefine.Quiz_Survival.GetRewordString( temp1 );
        temp1 = temp2 / 10000;
        temp2 = temp2 % 10000;
        m_Reward[2].spriteName = ResourcesFileDefine.Quiz_Survival.GetRewordString( temp1 );
        temp1 = temp2 / 1000;
        temp2 = temp2 % 1000;
        m_Reward[3].spriteName = ResourcesFileDefine.Quiz_Survival.GetRewordString( temp1 );
        temp1 = temp2 / 100;
        temp2 = temp2 % 100;
        m_Reward[4].spriteName = ResourcesFileDefine.Quiz_Survival.GetRewordString( temp1 );
        temp1 = temp2 / 10;
        temp2 = temp2 % 10;
        m_Reward[5].spriteName = ResourcesFileDefine.Quiz_Survival.GetRewordString( temp1 );
        m_Reward[6].spriteName = ResourcesFileDefine.Quiz_Survival.GetRewordString( temp2 );


        // The user count uses four slots, e.g. 205 draws 0,2,0,5; the first slot receives value /
        // 1000.
        temp1 = m_NowUserValue / 1000;
        temp2 = m_NowUserValue % 1000;
        m_User[0].spriteName = ResourcesFileDefine.Quiz_Survival.GetUserString( temp1 );
        temp1 = temp2 / 100;
        temp2 = temp2 % 100;
        m_User[1].spriteName = ResourcesFileDefine.Quiz_Survival.GetUserString( temp1 );
        temp1 = temp2 / 10;
        temp2 = temp2 % 10;
        m_User[2].spriteName = ResourcesFileDefine.Quiz_Survival.GetUserString( temp1 );
        m_User[3].spriteName = ResourcesFileDefine.Quiz_Survival.GetUserString( temp2 );
    }
}
