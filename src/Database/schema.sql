-- Tables and procedures that the program's SQL names, in their plainest form.
CREATE TABLE [PERIOD] (ID int NOT NULL PRIMARY KEY, COMPANY_ID int, System_Doviz nvarchar(10));
CREATE TABLE xMAXID (TableName nvarchar(100) NOT NULL, FieldName nvarchar(100) NOT NULL, MaxID int, PRIMARY KEY (TableName, FieldName));
CREATE TABLE EVRAK (ID int IDENTITY(1,1) NOT NULL, COMPANY_ID int, CPERIODID int, RECEIPTYPE int, ROOT int, DEBITORCREDIT int, EVRAKNO nvarchar(30));
CREATE TABLE EVRAKROOT (COMPANY_ID int, CPERIODID int, ROOT int, DEBITORCREDIT int, SONEVRAKNO nvarchar(30));
CREATE TABLE EVRAKTIPI (COMPANY_ID int, RECEIPTYPE int, SONEVRAKNO nvarchar(30));
CREATE TABLE ACTS (ACT_ID int NOT NULL PRIMARY KEY, COMPANY_ID int, ACT_NO nvarchar(30));
CREATE TABLE BANKS (BANK_ID int NOT NULL PRIMARY KEY, COMPANY_ID int, BANK_NAME nvarchar(100));
CREATE TABLE EMPLOYEES (EMPLOYEE_NO nvarchar(30) NOT NULL PRIMARY KEY, COMPANY_ID int, EMPLOYEE_NAME nvarchar(100));
CREATE TABLE STOCKS (STOCK_ID int NOT NULL PRIMARY KEY, COMPANY_ID int, STOCK_NO nvarchar(30));
CREATE TABLE STOCK_UNITS (STOCK_UNITS_ID int NOT NULL PRIMARY KEY, COMPANY_ID int, STOCK_ID int, MAIN_UNIT bit);
CREATE TABLE DOVIZ (COMPANY_ID int, DOVIZ_NAME nvarchar(10), TEMPLATE nvarchar(50));
CREATE TABLE PSTOPCAUSE (PSTOPCAUSE_ID int NOT NULL PRIMARY KEY, COMPANY_ID int, PSTOPCAUSE_NO nvarchar(30), CompanyId int, CODE nvarchar(30), Description nvarchar(100));
CREATE TABLE SHIFTDAY (COMPANY_ID int, SHIFTDAY_ID int, SHIFT_ID int);
CREATE TABLE DEVTIME (COMPANY_ID int, SHIFTDAY_ID int, SHIFTDAY_NAME nvarchar(50), EXTRAWORKTYPE_ID int, SORTIRNO int, STARTTIME datetime, ENDTIME datetime);
CREATE TABLE Data2.cbShiftDefinition (tableId int NOT NULL PRIMARY KEY, CompanyId int, Code nvarchar(30), N1Time time, N2Time time, MaxTolerence int, Reference nvarchar(50), AppId int, MetaId int);
CREATE TABLE PWORKSTATION (PWORKSTATION_ID int NOT NULL PRIMARY KEY, COMPANY_ID int, PWORKSTATION_NO nvarchar(30));
CREATE TABLE da_DASHBOARDMESSAGE (COMPANY_ID int, MSG_ID int, [TEXT] nvarchar(max), MLANGUAGE_ID int, DASHBOARDCARD_ID int, ADDTIME datetime);
CREATE TABLE da_MESSAGE (COMPANY_ID int, MSG_ID int, PWORKSTATION_ID int, DASHBOARDCARD_ID int, AREA int, PID int, PID_REFRESH bit, ADDTIME datetime);
CREATE TABLE STK_StockGrade (CompanyId int, GradeId int, GradeName nvarchar(50), SystemRecordUser int, SystemRecordDate datetime);
CREATE TABLE STK_StockGradeStock (CompanyId int, StockId int, GradeId int, ProductionSpecific int, SystemRecordUser int, SystemRecordDate datetime);
CREATE TABLE STK_StockMake (CompanyId int, MakeNo int, StockId int, GradeId int, LotNumber nvarchar(50), OppPlaceLotNumber nvarchar(50),
  MakeBatchNumber nvarchar(50), MakeVenueCode nvarchar(50), MakeVenueCodeTransferDescription nvarchar(100), EntryDate datetime, EntryTime int,
  MakeDescription nvarchar(100), SystemDetectionStockMakeEntryExit int, SystemDetectionStockMakeQuantity float, SystemDetectionStockMakeWeight float,
  SystemDetectionStockMakeWidth float, SystemDetectionStockMakeLength float, SystemDetectionStockMakeHeight float,
  SystemDetectionStockMakeCoefficient float, SystemDetectionStockMakeVolume float, SystemRecordUser int, SystemRecordDate datetime, SystemMakeStatus int);
CREATE TABLE _Document (FrmCode int NOT NULL PRIMARY KEY, [16TxnTypeId] int, [16Track] nvarchar(1), [500TxnTypeId] int, [500Track] nvarchar(1),
  CSTxnTypeId int, CSTrack nvarchar(1), CREFKODTxnTypeId int, CREFKODTrack nvarchar(1), StockTransTxnTypeId int, StockTransTrack nvarchar(1));
CREATE TABLE BankTrans (ID int IDENTITY(1,1) NOT NULL, CompanyID int, PeriodID int, ActId int, BankId int, TxnDate datetime, ItemNo int, TxnTypeId int,
  Description nvarchar(200), RootReceiptNo nvarchar(30), RootReceiptItemNo int, Root int, RootID int, Debit float, Credit float, CurrDebit float,
  CurrCredit float, CurrCode nvarchar(10), CurrExc float, CurrDate datetime, CurrCodeTrans nvarchar(10));
CREATE TABLE CashTrans (ID int IDENTITY(1,1) NOT NULL, COMPANYID int, PeriodID int, CASHID int, ACTID int, BANKID int, TxnDate datetime,
  ITEMNO int, TRANSTYPE int, DESCRIPTION nvarchar(200), ROOTRECEIPTNO nvarchar(30), ROOTRECEIPTITEMNO int, ROOT int, ROOTID int,
  DEBIT float, CREDIT float, CURRDEBIT float, CURRCREDIT float, CURRCODE nvarchar(10), CURREXC float, CURRDATE datetime, CURRCODETRANS nvarchar(10));
CREATE TABLE CS (CSID int IDENTITY(1,1) NOT NULL, COMPANYID int, CPERIODID int, CASHID int, ACTID int, EXPREVID int, CSNO nvarchar(30), ITEMNO int,
  TRANSDATE datetime, REFNO nvarchar(30), DESCRIPTION nvarchar(200), ROOTRECEIPTNO nvarchar(30), ROOTRECEIPTITEMNO int, ROOT int, ROOTID int,
  CURRCODE nvarchar(10), CURREXC float, CURRDATE datetime, CURRCODETRANS nvarchar(10), TOTAL float, CURRTOTAL float, DUEDATE datetime, DUEDAY int,
  DUEOPSDATE datetime, LASTPOS int, SELFENDORSE bit, REVRISK bit, BANKNAME nvarchar(100), BANKCHECKNO nvarchar(30), CSTYPE int);
CREATE TABLE EXPREVTRANS (ID int IDENTITY(1,1) NOT NULL, COMPANYID int, CPERIODID int, CASHID int, ACTID int, EXPREVID int, TRANSDATE datetime, ITEMNO int,
  TRANSTYPE int, DESCRIPTION nvarchar(200), ROOTRECEIPTNO nvarchar(30), ROOTRECEIPTITEMNO int, ROOT int, ROOTID int, DEBIT float, CREDIT float,
  CURRDEBIT float, CURRCREDIT float, CURRCODE nvarchar(10), CURREXC float, CURRDATE datetime, CURRCODETRANS nvarchar(10));
CREATE TABLE ACT_DEKONT (ID int IDENTITY(1,1) NOT NULL, FIRMAID int, CREFID int, IDEKONTMAIN int, DEKONTTARIH datetime, IRSRRECORDCOUNTER int,
  IACTTRANSTYPE int, ACIKLAMA nvarchar(200), IEMPLOYEECODEID int, IFATIRSTABLO int, IFATIRSTABLOID int, IDEKONTNO nvarchar(30), IRSIRSALIYENO int,
  DTLBORCTUTAR float, DTLALACAKTUTAR float, DTLKASABORCTUTAR float, DTLKASAALACAKTUTAR float, CREFKOD nvarchar(10), DEKONTDEVIZKUR float,
  DEKONTDEVIZTARIH datetime, RECORDDATE datetime);
CREATE TABLE RootDefinitions (Root int NOT NULL PRIMARY KEY, TableName nvarchar(100), IsEntry bit);
CREATE TABLE StockTrans (ID int IDENTITY(1,1) NOT NULL, CompanyId int, CPeriodId int, StockId int, ActId int, TransDate datetime, ItemNo int, TransType int,
  Description nvarchar(50), EmployeeId int, Root int, RootId int, Status int, StockLotsId int, RootReceiptNo nvarchar(30), RootReceiptItemNo int,
  DepotId int, QExit float, QEntry float, Price float, Total float, Vat float, VatTotal float, CurrPrice float, CurrTotal float, CurrCode nvarchar(10),
  CurrExc float, CurrDate datetime, CreateDate datetime);
CREATE TABLE StockLotsTrans (StockLotsId int NOT NULL PRIMARY KEY, COMPANY_ID int, Root int, RootId int, StockId int, Amount float);
CREATE TABLE mob_tb_layoutsv2 (layid int NOT NULL, linha int NOT NULL, descricao nvarchar(100), PRIMARY KEY (layid, linha));
CREATE TABLE BUSERACTLIST (COMPANY nvarchar(50), BNCHID int, BUSER nvarchar(50));
EXEC('CREATE PROCEDURE StockTrans_Del_VRoot AS SELECT ISNULL(MAX(ItemNo), 0) AS ItemNo FROM StockTrans');
EXEC('CREATE PROCEDURE sp_s_mobile_mapadelinhasv2 @layid int, @linha int, @descricao nvarchar(100) = NULL AS
BEGIN
  UPDATE mob_tb_layoutsv2 SET descricao = @descricao WHERE layid = @layid AND linha = @linha;
  INSERT INTO mob_tb_layoutsv2 (layid, linha, descricao) SELECT @layid, @linha, @descricao
    WHERE NOT EXISTS (SELECT 1 FROM mob_tb_layoutsv2 WHERE layid = @layid AND linha = @linha);
  SELECT layid, linha, descricao FROM mob_tb_layoutsv2 WHERE layid = @layid AND linha = @linha;
END');
INSERT INTO [PERIOD] (ID, COMPANY_ID, System_Doviz) VALUES (1, 1, N'TL');
