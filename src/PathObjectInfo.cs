/*
 * Stores path points as a tree of offsets: each CNode keeps a local position, and its world
 * position is that offset plus the local positions of every ancestor. PathObjectInfo adds the time
 * a point should be reached, a controller flag, and a fixed binary record. Parent links are set
 * only through AddChildNode and cleared through InitParentNode, which also removes the node from
 * its parent's child list.
 */
using UnityEngine;
using System.Collections.Generic;

//키노트 위치 정보
public class CNode {
    CNode _parentNode;
    Vector3 _localPos = Vector3.zero;
    List<CNode> _childNodeList = new List<CNode>();

    public void SetLocalPos(Vector3 pos) {
        _localPos = pos;
    }
    public void SetWorldPos(Vector3 pos) {
        Vector3 vecResult = _localPos - pos;
        _localPos = _localPos + vecResult;
    }
    public void AddPos(Vector3 pos) {
        _localPos = _localPos + pos;
    }
    public void AddChildNode(CNode childNode) {
        _childNodeList.Add(childNode);
        childNode.SetParentNode(this);
    }
    void SetParentNode(CNode parentNode) {
        _parentNode = parentNode;
    }
    /// <summary>
    /// The parent must be set. Only the first matching entry is removed from the parent's child
    /// list.
    /// </summary>
    public void InitParentNode() {
        _parentNode.InitChild(this);
        _parentNode = null;
    }
    public void RemoveAllChild() {
        _childNodeList.Clear();
    }
    void InitChild(CNode childNode) {
        int iSize = _childNodeList.Count;
        for (int i = 0; i < iSize; i++) {
            if (childNode == _childNodeList[i]) {
                _childNodeList.RemoveAt(i);
                break;
            }
        }
    }
    public Vector3 GetLocalPos() {
        return _localPos;
    }
    /// <summary>
    /// Walks up to the root. For example, local (1,0,0) under a parent at (0,2,0) under a root at
    /// (0,0,3) gives (1,2,3).
    /// </summary>
    public Vector3 GetWorldPos() {
        Vector3 vecResult = _localPos;
        for (CNode parentNode = _parentNode; parentNode != null; parentNode = parentNode.GetParentNode()) {
            vecResult = vecResult + parentNode.GetLocalPos();
        }
        return vecResult;
    }

    public CNode GetParentNode() {
        return _parentNode;
    }
    public CNode GetChildNode(int index) {
        return _childNodeList[index];
    }
    public CNode[] GetChildNodeArray() {
        return _childNodeList.ToArray();
    }
    /// <summary>
    /// Returns the live list, so callers' changes affect this node.
    /// </summary>
    public List<CNode> GetChildNodeList() {
        return _childNodeList;
    }
}

//경로
public class PathObjectInfo : CNode {
    public float _Time; //해당 위치에 도달해야하는 시간
    public bool _IsController; //컨트롤러 여부 (y간격 조절 여부)

    public PathObjectInfo _PrevMoveInfoController; //부모 Controller
    public PathObjectInfo _NextMoveInfoController; //자식 Controller
    public PathObjectInfo _ParentMoveInfo; //부모 Info

    public PathObjectInfo() {
    }
    public PathObjectInfo(float time, bool isController) {
        _Time = time;
        _IsController = isController;
    }
    public PathObjectInfo(Vector3 pos, float time, bool isController) {
        SetLocalPos(pos);
        _Time = time;
        _IsController = isController;
    }
    /// <summary>
    /// Each record is three floats for the local position, a float for the time and a one-byte
    /// bool, 17 bytes in all, read in the order SaveFile writes them.
    /// </summary>
    public void LoadFile(System.IO.BinaryReader br) {
        //위치 정보
        Vector3 localPos = Vector3.zero;

        localPos.x = br.ReadSingle();
        localPos.y = br.ReadSingle();
        localPos.z = br.ReadSingle();
        SetLocalPos(localPos);

        //시간 정보
        _Time = br.ReadSingle();

        //controller 정보
        _IsController = br.ReadBoolean();
    }

    /// <summary>
    /// The local position is saved, so reloading needs the same parent links for world positions to
    /// match.
    /// </summary>
    public void SaveFile(System.IO.BinaryWriter bw) {
        //위치 정보
        Vector3 localPos = GetLocalPos();
        bw.Write(localPos.x);
        bw.Write(localPos.y);
        bw.Write(localPos.z);

        //시간 정보
        bw.Write(_Time);

        //controller 정보
        bw.Write(_IsController);
    }

}
