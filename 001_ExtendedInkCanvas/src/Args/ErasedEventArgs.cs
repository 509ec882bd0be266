using System;

namespace ExtendedInkCanvas.Args
{
    /// <summary>
    ///     캔버스에 객체가 지워진 이벤트 인자
    /// </summary>
    public class ErasedEventArgs : EventArgs
    {
        /// <summary>
        ///     지우기를 실행한 디바이스 아이디
        /// </summary>
        public int DeviceId { get; set; }

        /// <summary>
        ///     인자생성자
        /// </summary>
        /// <param name="deviceId"></param>
        public ErasedEventArgs(int deviceId)
        {
            // The id is stored as passed; these args never look the device up or check it.
            DeviceId = deviceId;
        }
    }
}
