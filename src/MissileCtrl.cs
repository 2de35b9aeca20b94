using UnityEngine;

public class MissileCtrl : MonoBehaviour
{
    private Vector3 m_CurPos;
    private Vector3 m_DirVec;
    PlayerCtrl m_RefHero;

    Rigidbody2D missilerigidbody;

    // Start is called before the first frame update
    void Start()
    {
        m_RefHero = FindObjectOfType<PlayerCtrl>();
        missilerigidbody = GetComponent<Rigidbody2D>();
    }
    void Update()
    {
        MissileAI();

        //(21.08.04) 미사일 발사방향에 따른 미사일 이미지의 회전처리 ---------
        var angle = Mathf.Atan2(m_DirVec.y, m_DirVec.x) * Mathf.Rad2Deg;
        // 스프라이트의 바라보는 방향 차이가 있어서 +180 보정.
        transform.rotation = Quaternion.AngleAxis(angle + 180.0f, Vector3.forward);
        //------------------------------------------------------
    }

    void MissileAI()
    {
        if (m_RefHero == null)
        {
            return;
        }
        transform.localScale = new Vector3(Mathf.Sign(m_RefHero.transform.position.x - m_RefHero.transform.position.x), 1, 1);
        // 단순하게 플레이어가 있는 방향으로 이동만 처리.
        // 1. 누구라도 발사한 미사일이 플레이어 우측에 있을때
        // 플레이어 방향으로 이동할것인가? 고정방향으로 나실할것인가?
        if (m_RefHero.transform.position.x < this.transform.position.x)
        {
            m_CurPos = this.transform.position;          
            m_DirVec.x = -1;
            m_DirVec.y = 0;
            m_DirVec.z = 0;

            // 플레이어가 있는 방향으로 이동하는 대쉬형 미사일.
            if (m_RefHero != null)
            {
                Vector3 pos = m_RefHero.transform.position - this.transform.position;
                m_DirVec = pos;
                // More than 5 units right of the player, the missile flies flat with no vertical
                // tracking.
                if ((pos.x < -5))
                {
                    m_DirVec.y = 0;
                }               

            }
            m_DirVec.Normalize();
            m_DirVec.x = -1;
            m_DirVec.z = 0;

            // E.g. offset (-4, 3) normalizes to (-0.8, 0.6), x becomes -1, so it moves (-3, 1.8)
            // units per second.
            m_CurPos += m_DirVec * Time.deltaTime * 3.0f;

            // 신규 반영 위치정보 갱신.
            this.transform.position = m_CurPos;
        }
         
         // Not an else: this is checked after the first branch may already have moved the missile
         // this frame.
         if(m_RefHero.transform.position.x >= this.transform.position.x) // 1. 몬스터 또는 플레이어가 발사한 미사일이 플레이어 좌측에 있을때
         {           
            m_CurPos = this.transform.position;
            // 플레이어 방향으로 더 날아가도록 X값 증가
            m_DirVec.x = 1;
            m_DirVec.y = 0;
            m_DirVec.z = 0;

            // 플레이어가 있는 방향으로 이동하는 대쉬형 미사일.
            if (m_RefHero != null)
            {
                Vector3 pos = m_RefHero.transform.position - this.transform.position;
                m_DirVec = pos;
                if ((pos.x < -5))
                {
                    m_DirVec.y = 0;
                }
            }
            m_DirVec.Normalize();
            m_DirVec.x = 1;
            m_DirVec.z = 0;

            m_CurPos += m_DirVec * Time.deltaTime * 3.0f;

            // 신규 반영 위치정보 갱신.
            this.transform.position = m_CurPos;

        }

    }
}
