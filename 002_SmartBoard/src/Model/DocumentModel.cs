using System.Linq;

namespace SmartBoard.Model
{
    /// <summary>
    /// Only Tabs is written. SelectedTab is not saved, so after deserializing, DeserializeComplete
    /// must run to select a tab and let each tab finish loading.
    /// </summary>
    [System.Serializable]
    public class DocumentModel : ModelBase, System.Runtime.Serialization.ISerializable, System.IDisposable
    {
        /// <summary>
        /// 탭 목록
        /// </summary>
        private System.Collections.ObjectModel.ObservableCollection<TabModel> _tabs = new System.Collections.ObjectModel.ObservableCollection<TabModel>();
        public System.Collections.ObjectModel.ObservableCollection<TabModel> Tabs
        {
            get
            {
                return _tabs;
            }
            set
            {
                _tabs = value;
                OnPropertyChanged("Tabs");
            }
        }

        /// <summary>
        /// 선택된 탭
        /// </summary>
        private TabModel _selectedTab;
        public TabModel SelectedTab
        {
            get
            {
                return _selectedTab;
            }
            // Nothing is cleared on the first assignment, when no tab was selected yet.
            set
            {
                // 이전 탭이 있으면 캔버스의 선택을 해제한다.
                if (_selectedTab != null)
                {
                    Common.Engine.InkCanvas.SelectionClear();
                }

                _selectedTab = value;
                OnPropertyChanged("SelectedTab");
            }
        }

        /// <summary>
        /// 탭 추가가 가능한가?
        /// </summary>
        public bool CanTabAdd
        {
            // For example, with MaxTabCount 10, 9 tabs still allow one more and 10 do not.
            get
            {
                // 갯수 확인
                if ((this.Tabs.Count + 1) > Common.Config.MaxTabCount)
                { return false; }

                return true;
            }
        }

        #region Constructor / GetObjectData.
        /// <summary>
        /// 생성자(99% 신규시 사용)
        /// </summary>
        public DocumentModel()
        {
            // A new document always starts with one tab, and that tab is selected.
            this.TabAdd();
            SelectedTab = Tabs[0];
        }
        /// <summary>
        /// 생성자(1% 파일 열기시 사용, 파일 처리방법)
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        public DocumentModel(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
        {
            // No tab is selected here; SelectedTab stays null until DeserializeComplete.
            Tabs = (System.Collections.ObjectModel.ObservableCollection<TabModel>)info.GetValue("Tabs", typeof(System.Collections.ObjectModel.ObservableCollection<TabModel>));
        }
        /// <summary>
        /// 객체 복원이 완료된 시점
        /// </summary>
        public void DeserializeComplete()
        {
            // 포커스 탭 선택
            SelectedTab = Tabs[0];

            // This requires at least one saved tab, since Tabs[0] is read above.
            foreach(var tab in Tabs)
            {
                tab.DeserializeComplete();
            }
        }
        /// <summary>
        /// 파일 저장 처리방법
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        public void GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
        {
            info.AddValue("Tabs", Tabs);
        }
        #endregion Constructor / GetObjectData.

        #region Tab functions.
        /// <summary>
        /// 탭 추가
        /// </summary>
        /// <param name="title">제목</param>
        /// <param name="isClear">배경까지 치울것인지</param>
        /// <returns></returns>
        public bool TabAdd(string title = "", bool isClear = false)
        {
            // 갯수 제한
            if (!CanTabAdd)
            { return false; }

            // 추가 하기
            Tabs.Add(new TabModel(title, isClear));

            // 스크롤 리셋(사이즈 변경을 위해서)
            foreach (TabModel tab in Tabs)
            {
                // Every tab is updated, not only the new one, after each add.
                tab.Update();
            }

            return true;
        }
        /// <summary>
        /// 탭 제거
        /// </summary>
        /// <param name="removeTab">제거 할 탭</param>
        public void TabRemove(TabModel removeTab)
        {
            // The last remaining tab is never removed, but the tabs are still updated below.
            if (this.Tabs.Count > 1)
            {
                // 값 확보
                int no = this.Tabs.IndexOf(removeTab);

                // 탭 객체 처분
                removeTab.Dispose();

                // 제거
                this.Tabs.Remove(removeTab);

                // Selected Tab 이동
                if (SelectedTab == null)
                {
                    // 첫 항목을 지우면
                    if (no == 0)
                    {
                        SelectedTab = this.Tabs.FirstOrDefault();
                    }
                    else
                    {
                        SelectedTab = this.Tabs[no - 1];
                    }
                }
            }

            // 스크롤 리셋(사이즈 변경을 위해서)
            foreach (TabModel tab in Tabs)
            {
                tab.Update();
            }
        }
        #endregion Tab functions..

        /// <summary>
        /// Disposes every tab but leaves them in Tabs.
        /// </summary>
        public void Dispose()
        {
            // 탭 객체 처분
            foreach (TabModel tabItem in Tabs)
            {
                tabItem.Dispose();
            }
        }
    }
}
