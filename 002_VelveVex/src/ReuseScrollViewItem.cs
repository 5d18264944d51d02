using Teldetec.Framework.Stage;
using UnityEngine;

/// <summary>
/// Paged horizontal view that reuses _maxContentCnt page objects named "{content}_NN". NN is the
/// 1-based page the object currently shows, and page n sits at x = (n-1) × width.
/// </summary>
public class ReuseScrollViewItem {
	public delegate void SetData(int index, GameObject go);				// 실제 데이터가 들어가는 페이지의 객체를, 인덱스 (1 ~ maxContentCnt)를 받아 해당 인덱스를 기준으로 설정하는 함수
	public delegate bool UpdateData(int updatePageNum, int currentPageNum, int maxContentCnt);	// 업데이트 페이지 번호, 현재 페이지 번호, 최대 컨텐츠 개수, 설정을 서버로부터 했는 지 결과 반환

	UIPanel		_dragPanel = null;												// 실제 좌우로 드래그 하는 패널
	GameObject	_grid = null;													// 스크롤 뷰 Grid 객체
	string		_contentName = string.Empty;									// 컨텐츠 객체명
	int			_pageNum = 1;													// 페이지 번호 (1부터 시작)
	float		_pageWidth = 0;													// 한 페이지의 넓이
	int			_maxContentCnt = 3;												// 만들 수 있는 최대의 컨텐츠 개수
	bool		_isUpdateData = true;											// 업데이트를 완료 했는지 여부
	SetData		_setData = null;												// 설정 함수
	UpdateData	_updateData = null;												// 업데이트 함수

	Vector2		_initDragPanelClipOffset = Vector2.zero;


	bool IsValidate() {
		if (null == _dragPanel)	return false;
		if (null == _grid)	return false;
		if (0 >= _pageWidth) return false;
		if (true == string.IsNullOrEmpty(_contentName)) return false;
		if (0 >= _maxContentCnt) return false;

		return true;
	}

	/// <summary>
	///  스크롤 뷰 세팅 될 때 한번만 해주면 됨
	/// </summary>
	/// <param name="dragPanel">실제 드래그 하는 기능이 있는 DragPanel</param>
	/// <param name="grid">드래그 하는 첫번째 자식 객체</param>
	/// <param name="contentName">실제 페이지 이름</param>
	/// <param name="maxContentCnt">최대 페이지 수</param>
	/// <param name="setData">생성된 페이지 데이터 설정</param>
	/// <param name="updateData">Update 인덱스 데이터 처리</param>
	public void Set(UIPanel dragPanel, GameObject grid, string contentName, int maxContentCnt
					, SetData setData, UpdateData updateData) {
		// 인덱스 초기화 하는 곳
		_dragPanel = dragPanel;
		_grid = grid;
		// The page width is the panel's clip width. Without a panel it is 0, IsValidate fails, and
		// nothing is loaded.
		_pageWidth = (null != dragPanel) ? dragPanel.baseClipRegion.z : 0;
		_contentName = contentName;
		_maxContentCnt = maxContentCnt;
		_setData = setData;
		_updateData = updateData;

		_pageNum = 1;
		_isUpdateData = true;

		if (false == IsValidate()) {
			return;
		}		
		
		// 최초 1회에 생성 갯수만큼 리소스 로딩
		#region 리소스 로딩
		if (null != _dragPanel) {			
			string contentResName = string.Format("Interface/{0}", _contentName);

			// 인벤 내용 추가		
			for (int i = 0; i < _maxContentCnt; i++) {
				// 리소스 로딩
				Object contentResObj = UIFormManager.Instance.__uiForm_Load_Non_Instantiate(
					contentResName,  	// 리소스 위치
					"UI Root (2D)",
					TsLoadRequest.LoadType.None);
				// On a load failure it returns at once. Objects already created stay, updateData
				// is skipped and the clip offset is not recorded.
				if (null == contentResObj) {
					return;
				}

				GameObject uiFormGo = Object.Instantiate(contentResObj) as GameObject;

				if (null != uiFormGo) {
					// 패널 계층에 추가되도록 하나 추가
					uiFormGo.transform.parent = _grid.transform;

					// 최초 1회 초기 인덱스 번호로 설정
					Vector3 pos = Vector3.zero;
					pos.x = i * _pageWidth;
					// 부모의 스케일로 커지지 않도록 하기.
					uiFormGo.transform.localScale = _dragPanel.transform.localScale;
					uiFormGo.transform.localPosition = pos;
					uiFormGo.name = string.Format("{0}_{1:D2}", _contentName, i + 1);

					_setData(i + 1, uiFormGo);
				}
			}
			// The initial clip offset is kept so SetPage and SetScrollPosToCenter can restore
			// alignment after moving the panel.
			_initDragPanelClipOffset = _dragPanel.clipOffset;
		}
		#endregion

		#region 데이터 업데이트
		if (null != _updateData) {
			for (int i = 0; i < _maxContentCnt; i++) {				
				_updateData(i + 1, _pageNum, _maxContentCnt);
			}
		}
		#endregion
	}

	/// <summary>
	/// 일정 영역 밖을 벗어 나면, 밖을 벗어나기 바로 전의 객체의 좌표를 설정하여 화면 내부에 배치 시킨다.
	/// 한 페이지는 화면에 꽉차는 형태로 존재 함으로 화면 크기(화면 크기는 _dragPanel.baseClipRegion) 기준으로 영역을 판단한다.
	/// </summary>
	public void Update() {	
		if (false == IsValidate()) {
			return;
		}

		// 1페이지가 변했는 지 확인
		if (-_dragPanel.gameObject.transform.localPosition.x >
			(_pageNum * _pageWidth) - (_pageWidth * 0.5f) ) {
			// The view only advances after the previous updateData call returned true.
			if (true == _isUpdateData) {
				_pageNum++;

				// The object furthest behind is moved one page ahead. With 3 objects, reaching
				// page 3 moves "_01" to x = 3 × width and renames it "_04".
				if (_maxContentCnt <= _pageNum) {
					// 좌우가 닫히는 경우, 닫히는 투명 객체의 위치는 업데이트 하지 않음
					Transform targetTransform = NkUtil.GetChildNoRecursive(_grid.transform,
						string.Format("{0}_{1:D2}", _contentName, (_pageNum - (_maxContentCnt - 1))));
					if (null != targetTransform) {
						Vector3 pos = Vector3.zero;
						pos.x = _pageNum * _pageWidth;
						targetTransform.localPosition = pos;
						targetTransform.name = string.Format("{0}_{1:D2}", _contentName, _pageNum + 1);						
					}
				}
				
				if (_updateData != null) {
					_isUpdateData = _updateData((_pageNum + 1), _pageNum, _maxContentCnt);
				}
			}
		}

		if (-_dragPanel.gameObject.transform.localPosition.x <
			((_pageNum - 1) * _pageWidth) - (_pageWidth * 0.5f) ) {
			_pageNum--;
			if (0 >= _pageNum) {
				// 1페이지 미만
				_pageNum = 1;
			}

			// Going back, the object furthest ahead is moved one page behind. With 3 objects,
			// returning to page 2 moves "_04" to x = 0 and renames it "_01".
			if ((_maxContentCnt-1) <= _pageNum) {				
				// 좌우가 닫히는 경우, 닫히는 투명 객체의 위치는 업데이트 하지 않음
				Transform targetTransform = NkUtil.GetChildNoRecursive(_grid.transform,
					string.Format("{0}_{1:D2}", _contentName, _pageNum + 2));
				if (null != targetTransform) {
					Vector3 pos = Vector3.zero;
					pos.x = (_pageNum - (_maxContentCnt - 1)) * _pageWidth;
					targetTransform.localPosition = pos;
					targetTransform.name = string.Format("{0}_{1:D2}", _contentName, _pageNum - (_maxContentCnt - 2));
				}
			}
			if (_updateData != null) {
				_isUpdateData = _updateData(_pageNum - (_maxContentCnt - 2), _pageNum, _maxContentCnt);
			}
		}		
	}

	/// <summary>
	///  setPageNum 1부터 시작.
	/// </summary>
	public void SetPage(int setPageNum) {
		if (0 >= setPageNum) {
			return;
		}

		// The name lookup starts from the page before the current one, or from the current page
		// when that would be 0.
		int firstIndex = _pageNum - 1;
		firstIndex = (0 < firstIndex) ? firstIndex : _pageNum;

		_isUpdateData = true;

		// 인덱스 초기화 하는 곳
		// 드래그 제거
		Vector3 dragPos = Vector3.zero;
		// The panel moves left by (page-1) × width, and the clip offset moves the opposite way so
		// the visible area follows the content.
		dragPos.x = -(setPageNum - 1) * _pageWidth;
		_dragPanel.transform.localPosition = dragPos;
		Vector2 dragClipOffset = _dragPanel.clipOffset;
		dragClipOffset.x = -dragPos.x + _initDragPanelClipOffset.x;
		_dragPanel.clipOffset = dragClipOffset;

		_pageNum = setPageNum;

		if (null != _updateData) {
			for (int i = 0; i < _maxContentCnt; i++) {
				int index = firstIndex % _maxContentCnt;
				int targetIndex = (0 == index) ? _maxContentCnt : index;
				// This picks the page each object slot shows around setPageNum. With 3 objects and
				// setPageNum 5, slots 1, 2 and 3 get pages 4, 5 and 6.
				int updatePageNum = targetIndex + (_maxContentCnt * ((setPageNum - (targetIndex - 1)) / _maxContentCnt));
				if (targetIndex > updatePageNum) {
					updatePageNum = targetIndex;
				}
				

				Transform targetTransform = NkUtil.GetChildNoRecursive(_grid.transform,
																	string.Format("{0}_{1:D2}", _contentName, firstIndex));
				if (null != targetTransform) {
					Vector3 pos = Vector3.zero;
					pos.x = (updatePageNum - 1) * _pageWidth;
					targetTransform.localPosition = pos;
					targetTransform.name = string.Format("{0}_{1:D2}", _contentName, updatePageNum);
				}

				firstIndex++;

				_isUpdateData = _updateData(updatePageNum, _pageNum, _maxContentCnt);
			}
		}
	}

	/// <summary>
	///  가운데로 포커싱 해준다.
	/// </summary>
	public void SetScrollPosToCenter(GameObject go) {
		GameObject parentObj = go.transform.parent.gameObject;

		Vector3 parentPos = Vector3.zero;
		parentPos.x = parentObj.transform.localPosition.x;

		Vector3 posScreenCenter = Vector3.zero;
		posScreenCenter.x = go.transform.localPosition.x + parentPos.x;

		// 만약 갱신중이면 스킵 시킨다.
		if (0.0f > posScreenCenter.x) return;

		// posScreenCenter.x 에 위치할 때는 panel의 초기 위치가 0 일때 0만큼 이동하는 것과 같아야 하므로, 반대 방향으로 이동시킨다.
		_dragPanel.transform.localPosition = -posScreenCenter;
		Vector2 dragClipOffset = _dragPanel.clipOffset;
		dragClipOffset.x = posScreenCenter.x + _initDragPanelClipOffset.x;
		_dragPanel.clipOffset = dragClipOffset;
	}
}
