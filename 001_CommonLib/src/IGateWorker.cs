/*
 * Gateway-specific services: creating gateways by type name, filling and updating tree nodes from
 * data rows, and reading client codes, broker ids and pack membership from external-data byte
 * arrays. It also lists TS, brokers and clients under a gateway, shows contract specifications,
 * and returns session times through out parameters.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using System.Data;

namespace CommonLib
{
  public interface IGateWorker
  {
    IWin32Window ParentWnd
    {
      get;
      set;
    }
    void CreateGateway(string strTypeName);
    void FillDataForNode(TreeNode node, DataRow dr);
    void UpdateNode(TreeNode node, DataRow dr);
    ImageList GetImageList(int nSeed);
    void ChangeClientsInGroup(TreeNode nodeNew, TreeNode nodeOld, Guid groupId, Guid gatewayId);
    void InitComponents(IBSHost iBSHost);

    void ShowContractSpecifications(Guid tickerId);

    string GetDisplayClientCode(byte[] clientExternalData);

    Guid GetBrokerIdOfClient(byte[] clientExternalData);

    ArrayList GetAllTS(Guid gateId);
    ArrayList GetAllBrokers(Guid gateId, Guid tsId);
    ArrayList GetAllClients(Guid gateId, Guid tsId, Guid brokerId);

    object GetPublicData(Guid gateId);

    bool IsInPack(byte[] orderExternalData);

    void GetSessionTime(Guid tickerId, out DateTime startTime, out DateTime endTime, out DateTime mainSessionEndTime);
  }
}
