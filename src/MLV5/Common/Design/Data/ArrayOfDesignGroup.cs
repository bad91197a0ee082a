/*
 * Keeps design groups, each with an id, a list of item names and a list of child group ids,
 * forming trees of groups. CreateGroup gathers items into a new group and replaces items that are
 * already grouped with their tree's root id. GetRootGroupId walks parents upward, and
 * GetSubGroupItems and GetSubGroupIDs walk children downward by recursion. Copy clones groups and
 * renumbers them so they clash with neither this collection nor the source, then fixes the child
 * references. New ids come from CreateGroupId.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;


namespace TELRIVIA.MLV5.Common.Design.Data
{
    [Serializable()]
    public class ArrayOfDesignGroup : MLDataCollectionBase<DesignGroupItem>
    {
        #region プロパティ
        #endregion

        #region メソッド
		/// <summary>
		/// クローン
		/// </summary>
		/// <returns></returns>
		public override object Clone()
		{
			ArrayOfDesignGroup clone = new ArrayOfDesignGroup();
			foreach(DesignGroupItem item in this)
			{
				clone.Add(item.Clone() as DesignGroupItem);
			}

			return clone;
		}


        /// <summary>
        /// 指定したグループまたはそのグループに含まれるアイテムをコピー
        /// </summary>
        /// <param name="oTargetGroup">コピーしたいグループ</param>
        /// <returns>コピーしたグループ</returns>
        public ArrayOfDesignGroup Copy(ArrayOfDesignGroup oTargetGroup)
        {
            // Works on a deep clone, so oTargetGroup keeps its ids. The returned groups are not
            // added to this collection.
            ArrayOfDesignGroup oCopyGroupts = oTargetGroup.Clone() as ArrayOfDesignGroup;
            if (oCopyGroupts.Count > 0)
            {
                // 既存のグループIDを取得
                List<int> exclusionGroupIds = new List<int>();
                // Source ids are excluded along with this collection's ids, so a new id never
                // equals an old id still waiting to be renumbered in the copy. Otherwise the
                // reference fix-up below could rewrite the wrong child link.
                foreach (DesignGroupItem group in oTargetGroup)
                {
                    exclusionGroupIds.Add(group.GroupID);
                }

                int oldGroupId;
                int newGroupId;
                foreach (DesignGroupItem group in oCopyGroupts)
                {
                    //グループのIDを新規採番
                    oldGroupId = group.GroupID;
                    // Each new id joins the exclusion list so the next group gets a different one.
                    // For example, if this holds ids 1, 2 and 3 and the source holds 1 and 2, the
                    // copies become 4 and 5.
                    newGroupId = this.CreateGroupId(exclusionGroupIds);
                    exclusionGroupIds.Add(newGroupId);
                    group.GroupID = newGroupId;
                    
                    //指定したグループIDを包含しているグループがあったら、その包含しているグループ側IDを更新
                    var targetgroups = from grp in oCopyGroupts
                                       where grp.Groups.Contains(oldGroupId)
                                       select grp;
                    // Every copied group that lists the old id as a child is pointed at the new
                    // id, so the copied tree keeps its shape.
                    if(targetgroups != null && targetgroups.Count() > 0)
                    {
                        foreach(DesignGroupItem targetgroup in targetgroups)
                        {
                            for(int i = 0; i < targetgroup.Groups.Count; i++)
                            {
                                if(targetgroup.Groups[i] == oldGroupId)
                                {
                                    targetgroup.Groups[i] = newGroupId;
                                }
                            }
                        }
                    }

                }
            }

            return oCopyGroupts;
        }

        /// <summary>
        /// アイテムの追加
        /// </summary>
        /// <param name="oGroups">追加するグループオブジェクト</param>
        public void Add(ArrayOfDesignGroup oGroups, bool bCollectionChangedEvent)
        {
            if (null == oGroups)
            {
                return;
            }

            // Change events are suspended only for a batch of two or more groups, and only when
            // bCollectionChangedEvent is true. The finally block turns them back on even if an Add
            // throws.
            bool bMultipleAdd = oGroups.Count > 1;

            try
            {
                if (bMultipleAdd)
                {
                    if (bCollectionChangedEvent)
                    {
                        DisableCollectionChangedEvent();
                    }
                }
                foreach (DesignGroupItem item in oGroups)
                {
                    this.Add(item);
                }
            }
            finally
            {
                if (bMultipleAdd)
                {
                    if (bCollectionChangedEvent)
                    {
                        EnableCollectionChangedEvent(true);
                    }
                }
            }
        }

        /// <summary>
        /// アイテムの削除
        /// </summary>
        /// <param name="oGroups">削除するグループオブジェクト</param>
        public void Remove(ArrayOfDesignGroup oGroups)
        {
            if (null == oGroups)
            {
                return;
            }

            int iCount = oGroups.Count;
            bool bMultipleErase = iCount > 1;
            bMultipleErase = false;
            try
            {
                if (bMultipleErase)
                {
                    DisableCollectionChangedEvent();
                }

                // Removing from the last index down, with the Count check, keeps the index in
                // range even if oGroups shrinks during the loop, as it does when oGroups is this
                // same collection.
                for (int i = iCount - 1; i >= 0; i--)
                {
                    if (oGroups.Count >= i + 1)
                    {
                        this.Remove(oGroups[i]);
                    }
                }
            }
            finally
            {
                if (bMultipleErase)
                {
                    EnableCollectionChangedEvent(true);
                }
            }
        }

        /// <summary>
        /// 定義名がしているされたアイテムがグループに含まれているかどうか
        /// </summary>
        /// <param name="sName">定義名</param>
        /// <returns>true: グループに含まれている false: グループに含まれていない</returns>
        public bool ContainsGroup(string sName)
        {
            foreach (DesignGroupItem item in this)
            {
                // Stops at the first group whose Items contain the name, so an item listed in
                // several groups reports only the earliest of them.
                if (item.Items.Contains(sName))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 定義名がしているされたアイテムがグループに含まれているかどうか
        /// </summary>
        /// <param name="sName">定義名</param>
        /// <param name="oItem">グループに含まれている場合、データアイテムが返ります。</param>
        /// <returns>true: グループに含まれている false: グループに含まれていない</returns>
        public bool ContainsGroup(string sName, out DesignGroupItem oItem)
        {
            oItem = null;
            foreach (DesignGroupItem item in this)
            {
                if (item.Items.Contains(sName))
                {
                    oItem = item;
                    return true;
                }
            }
            return false;
        }

		/// <summary>
		/// A name already in a group contributes that group's root id to Groups, added only once.
		/// Other names go into Items, also only once. For example, with group 1 listing child 2 and
		/// group 2 holding item A, CreateGroup with A and B adds group 3 with Items [B] and Groups
		/// [1] and returns 3.
		/// </summary>
		public int CreateGroup(ArrayOfDesignItem oItems)
		{
			// グループIDの作成
			int groupId = CreateGroupId();

            // すでに作成済みのグループに追加されているアイテムを弾く
            ArrayOfDesignItem items = new ArrayOfDesignItem();
            ArrayOfGroupItem groups = new ArrayOfGroupItem();
            foreach (string item in oItems)
            {
                DesignGroupItem group = null;
                if (ContainsGroup(item, out group))
                {
                    //自分自身を含めて、グループに含まれるグループID一覧を取得して
                    //それらIDをグループを持つIDに登録
                    int currentGroupId = GetRootGroupId(group.GroupID);
                    if (false == groups.Contains(currentGroupId))
                    {
                        groups.Add(currentGroupId);
                    }
                }
                else
                {
                    if (false == items.Contains(item))
                    {
                        items.Add(item);
                    }
                }
            }
			//グループに追加
			this.Add(new DesignGroupItem() { GroupID = groupId, Items = items, Groups = groups });

            return groupId;
        }


        /// <summary>
        /// 指定したグループに含まれるグループのID一覧を取得
        /// </summary>
        /// <param name="nGroupId"></param>
        /// <returns></returns>
        public List<int> GetGroupAllIDs(int nGroupId)
        {
            // The list starts with the root of nGroupId's tree, followed by every descendant id
            // depth-first, so any member of the same tree gives the same list.
            List<int> ids = new List<int>();
            //指定したIDを持っているグループが含まれているルートグループIDを取得する
            int rootGroupId = this.GetRootGroupId(nGroupId);
            //ルートグループIDを登録
            ids.Add(rootGroupId);
            //子グループある場合はそれらIDを取得
            List<int> subGroupIds = this.GetSubGroupIDs(rootGroupId);
            //登録
            foreach (int id in subGroupIds)
            {
                ids.Add(id);
            }

            return ids;
        }
		/// <summary>
		/// 指定したグループに含まれるグループのアイテム一覧を取得
		/// </summary>
		/// <param name="nGroupId"></param>
		/// <returns></returns>
		public ArrayOfDesignItem GetGroupAllItems(int nGroupId)
		{
			// Items come from the whole tree that contains nGroupId, starting at its root, not
			// just from nGroupId's own subtree.
			int rootGroupId = this.GetRootGroupId(nGroupId);
			ArrayOfDesignItem items = this.GetSubGroupItems(rootGroupId);
			return items;
		}
		/// <summary>
		/// Follows parent links upward, where a parent is the first group listing nGroupId among
		/// its children. For example, if group 1 lists 3 and group 3 lists 5, GetRootGroupId(5)
		/// returns 1. An id with no parent is returned unchanged.
		/// </summary>
		public int GetRootGroupId(int nGroupId)
		{
			int rootGroupId = nGroupId;
			DesignGroupItem item = this.FirstOrDefault(grp => grp.Groups.Contains(nGroupId));
			if(item != null)
			{
				int parentGroupId = GetRootGroupId(item.GroupID);
				// A parent result of zero or below is ignored, and the id found so far is kept.
				if (parentGroupId > 0)
				{
					rootGroupId = parentGroupId;
				}
			}
			return rootGroupId;
		}

        /// <summary>
        /// 指定したグループIDに含まれるグループのアイテム一覧を取得（内部処理用）
        /// </summary>
        /// <param name="nGroupId"></param>
        /// <returns></returns>
        private ArrayOfDesignItem GetSubGroupItems(int nGroupId)
        {
            // The group's own items come first, then the items of each child group in listed
            // order. An unknown id gives an empty collection.
            ArrayOfDesignItem allItems = new ArrayOfDesignItem();
            //指定したIDを持つグループを取得
            DesignGroupItem item = this.FirstOrDefault(grp => grp.GroupID == nGroupId);
            if (item != null)
            {
                //そのグループのアイテムがあるなら一覧取得
                if (item.Items != null)
                {
                    foreach (string itemName in item.Items)
                    {
                        allItems.Add(itemName);
                    }
                }
                //グループがあるなら子グループ側から探して登録する
                if (item.Groups != null)
                {
                    foreach (int childGroupId in item.Groups)
                    {
                        ArrayOfDesignItem subItems = GetSubGroupItems(childGroupId);
                        foreach (string itemName in subItems)
                        {
                            allItems.Add(itemName);
                        }
                    }
                }
            }
            return allItems;
        }

        private List<int> GetSubGroupIDs(int nGroupId)
        {
            // Each child id is followed at once by its own descendants (depth-first preorder). The
            // starting id itself is not included.
            List<int> ids = new List<int>();
            //指定したIDを持つグループを取得
            DesignGroupItem item = this.FirstOrDefault(grp => grp.GroupID == nGroupId);
            //グループがあるなら子グループ側から探して登録する
            if (item != null && item.Groups != null)
            {
                List<int> allIds;
                foreach (int childGroupId in item.Groups)
                {
                    //現在探しているグループのIDを登録
                    ids.Add(childGroupId);
                    //現在探しているグループの子グループからIDを抽出
                    allIds = GetSubGroupIDs(childGroupId);
                    foreach (int id in allIds)
                    {
                        ids.Add(id);
                    }
                }
            }

            return ids;
        }
        /// <summary>
        ///設定済みのグループから空き番を探してIDを作成
        /// </summary>
        /// <returns></returns>
        private int CreateGroupId(List<int> oExcludeList = null)
        {
            // Returns 1 when there are no positive ids and no exclusions. Otherwise it returns the
            // smallest positive id found in neither list. For example, existing ids 1, 2 and 4
            // give 3, and ids of zero or below are ignored.
            int groupId = 1;
            //登録されているグループデータからGroupIDのリストを作成
            List<int> ids = this.Where(oGroup => oGroup.GroupID > 0).OrderBy(oGroup => oGroup.GroupID).Select(oGroup => oGroup.GroupID).ToList<int>();

            //除外するグループIDリストを持っているならIDリストに登録
            if (oExcludeList != null)
            {
                foreach (int exclusionId in oExcludeList)
                {
                    ids.Add(exclusionId);
                }
            }

            //IDがあるなら空き番を定義
            if (ids.Count() > 0)
            {
                for (int id = 1; id <= int.MaxValue; id++)
                {
                    if (false == ids.Contains(id))
                    {
                        groupId = id;
                        break;
                    }
                }
            }
            return groupId;
        }
        #endregion
    }
}
