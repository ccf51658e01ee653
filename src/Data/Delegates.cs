// The game's callback types, shaped by their callers.

/// <summary>Called with the loaded object when RMS finishes a load (RMS.LoadEx, RMSData.TempData).</summary>
public delegate void EndEvent(UnityEngine.Object obj);

/// <summary>Called with an ErrorType value when RMS cannot load an object.</summary>
public delegate void ErrorEvent(int kind);

/// <summary>Called by BattleActShow when a battle show has finished.</summary>
public delegate void ShowEndEvent();

/// <summary>DragPanelManager page refresh: fills page <c>page</c> at slot <c>flag</c>; false when there is nothing to show.</summary>
public delegate bool UpdateFunction(int page, int flag);

/// <summary>DragPanelManager notice that page <c>page</c> is now in front.</summary>
public delegate void UpdateFunctionT2(int page);

/// <summary>DragDropSpriteItem check or event for a drag from one id to another; false refuses it.</summary>
public delegate bool DropCondition(int dragId, int dropId);

/// <summary>UI101_Bag role-page action for the clicked role index; the result tells whether it was handled.</summary>
public delegate bool RoleInfoFunction(int idx);

/// <summary>TowerSys callback that shows the selected tower attributes.</summary>
public delegate void SetAttribute();

/// <summary>TowerSys callback that shows the tower guards.</summary>
public delegate void SetBarrier();
