namespace RecordLog
{
    using System;

    /// <summary>
    /// 간략하게 IDisposable을 구현한 기본 클래스.
    /// </summary>
    public class BaseDisposable : IDisposable
    {
        /// <summary>
        /// Once set, later Dispose calls and the finalizer release nothing again.
        /// </summary>
        bool disposed = false;

        #region 외부에 공개된 함수
        public BaseDisposable()
        {

        }

        ~BaseDisposable()
        {
            Dispose(false);
        }

        /// <summary>
        /// 외부에서 명시적으로 dispose를 호출할 때 불리는 함수이다.
        /// 이 함수를 통해 내부 정리가 일어날 수 있으므로 외부에서도 권장됨.
        /// </summary>
        public void Dispose()
        {
            Dispose(true); //From ExternalCall
            // After an explicit Dispose the finalizer no longer runs, so release happens only
            // once.
            System.GC.SuppressFinalize(this);
        }
        #endregion


        #region 가상함수

        private void Dispose(bool disposing)
        {
            if (!disposed)
            {
                if (disposing)
                {
                    ReleaseManaged();
                }
                ReleaseUnmanaged();

                disposed = true;
            }
        }
        protected virtual void ReleaseManaged()
        {
        }
        protected virtual void ReleaseUnmanaged()
        {

        }
        #endregion
    }
}
