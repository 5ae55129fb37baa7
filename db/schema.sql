-- Billing tables of the Address Template module (SQLite).
-- Key 1 of every table is its "none" row; real rows start at 2.
-- Enum columns hold the enum value's name; flag columns hold 0 or 1.

-- Service definitions and their fields and items.

CREATE TABLE ServiceField (
	ServiceFieldKey INTEGER PRIMARY KEY,
	Title TEXT DEFAULT '',
	DefaultValue REAL NOT NULL DEFAULT 0,
	IsValidateValue INTEGER NOT NULL DEFAULT 0
);
INSERT INTO ServiceField (ServiceFieldKey) VALUES (1);

CREATE TABLE ServiceFieldValue (
	ServiceFieldValueKey INTEGER PRIMARY KEY,
	ServiceFieldKey INTEGER NOT NULL DEFAULT 1,
	Value REAL NOT NULL DEFAULT 0
);
INSERT INTO ServiceFieldValue (ServiceFieldValueKey) VALUES (1);

CREATE TABLE ServiceOptions (
	ServiceOptionsKey INTEGER PRIMARY KEY,
	Service TEXT DEFAULT '',
	ServiceCategory TEXT NOT NULL DEFAULT 'Address',
	District TEXT DEFAULT '',
	AccountClass TEXT DEFAULT '',
	ServiceClass1 TEXT DEFAULT '',
	ServiceClass2 TEXT DEFAULT '',
	ServiceField1Key INTEGER NOT NULL DEFAULT 1,
	ServiceField2Key INTEGER NOT NULL DEFAULT 1,
	ServiceField3Key INTEGER NOT NULL DEFAULT 1,
	AssetType TEXT NOT NULL DEFAULT 'None',
	ServiceType TEXT NOT NULL DEFAULT 'None',
	ConsumptionPercentage REAL NOT NULL DEFAULT 0,
	IsBillImperviousAreaOnly INTEGER NOT NULL DEFAULT 0,
	IsForBuilders INTEGER NOT NULL DEFAULT 0,
	IsForOwners INTEGER NOT NULL DEFAULT 0,
	IsForTenants INTEGER NOT NULL DEFAULT 0
);
INSERT INTO ServiceOptions (ServiceOptionsKey) VALUES (1);

CREATE TABLE GarbageField (
	GarbageFieldKey INTEGER PRIMARY KEY,
	ServiceOptionsKey INTEGER NOT NULL DEFAULT 1,
	Title TEXT DEFAULT '',
	Description TEXT DEFAULT '',
	Contents TEXT DEFAULT '',
	NumberOfPickups INTEGER NOT NULL DEFAULT 0
);
INSERT INTO GarbageField (GarbageFieldKey) VALUES (1);

-- MaximumQuantity 0 means no maximum.
CREATE TABLE GarbageItem (
	GarbageItemKey INTEGER PRIMARY KEY,
	GarbageFieldKey INTEGER NOT NULL DEFAULT 1,
	Capacity REAL NOT NULL DEFAULT 0,
	CapacityUOM TEXT DEFAULT '',
	MinimumQuantity INTEGER NOT NULL DEFAULT 0,
	MaximumQuantity INTEGER NOT NULL DEFAULT 0,
	DefaultQuantity INTEGER NOT NULL DEFAULT 0
);
INSERT INTO GarbageItem (GarbageItemKey) VALUES (1);

CREATE TABLE QuantityField (
	QuantityFieldKey INTEGER PRIMARY KEY,
	ServiceOptionsKey INTEGER NOT NULL DEFAULT 1,
	Title TEXT DEFAULT '',
	Description TEXT DEFAULT ''
);
INSERT INTO QuantityField (QuantityFieldKey) VALUES (1);

-- MaximumQuantity 0 means no maximum.
CREATE TABLE QuantityItem (
	QuantityItemKey INTEGER PRIMARY KEY,
	QuantityFieldKey INTEGER NOT NULL DEFAULT 1,
	Title TEXT DEFAULT '',
	Description TEXT DEFAULT '',
	MinimumQuantity INTEGER NOT NULL DEFAULT 0,
	MaximumQuantity INTEGER NOT NULL DEFAULT 0,
	DefaultQuantity INTEGER NOT NULL DEFAULT 0
);
INSERT INTO QuantityItem (QuantityItemKey) VALUES (1);

-- Address templates and their services.

CREATE TABLE AddressTemplate (
	AddressTemplateKey INTEGER PRIMARY KEY,
	TemplateID TEXT DEFAULT '',
	Description TEXT DEFAULT '',
	BillingCycle TEXT DEFAULT '',
	Area TEXT DEFAULT '',
	AccountClass TEXT DEFAULT '',
	"Group" TEXT DEFAULT '',
	SubGroup TEXT DEFAULT ''
);
INSERT INTO AddressTemplate (AddressTemplateKey) VALUES (1);

CREATE TABLE AddressTemplateService (
	AddressTemplateServiceKey INTEGER PRIMARY KEY,
	AddressTemplateKey INTEGER NOT NULL DEFAULT 1,
	ServiceOptionsKey INTEGER NOT NULL DEFAULT 1,
	DisplayOrder INTEGER NOT NULL DEFAULT 0,
	IsForBuilders INTEGER NOT NULL DEFAULT 0,
	IsForOwners INTEGER NOT NULL DEFAULT 0,
	IsForTenants INTEGER NOT NULL DEFAULT 0,
	ServiceField1Value REAL NOT NULL DEFAULT 0,
	ServiceField2Value REAL NOT NULL DEFAULT 0,
	ServiceField3Value REAL NOT NULL DEFAULT 0
);
INSERT INTO AddressTemplateService (AddressTemplateServiceKey) VALUES (1);

CREATE TABLE AddressTemplateGarbageField (
	AddressTemplateGarbageFieldKey INTEGER PRIMARY KEY,
	AddressTemplateServiceKey INTEGER NOT NULL DEFAULT 1,
	GarbageFieldKey INTEGER NOT NULL DEFAULT 1,
	NumberOfPickups INTEGER NOT NULL DEFAULT 0
);
INSERT INTO AddressTemplateGarbageField (AddressTemplateGarbageFieldKey) VALUES (1);

CREATE TABLE AddressTemplateGarbageItem (
	AddressTemplateGarbageItemKey INTEGER PRIMARY KEY,
	AddressTemplateServiceKey INTEGER NOT NULL DEFAULT 1,
	AddressTemplateGarbageFieldKey INTEGER NOT NULL DEFAULT 1,
	GarbageItemKey INTEGER NOT NULL DEFAULT 1,
	QuantityAtAddress INTEGER NOT NULL DEFAULT 0
);
INSERT INTO AddressTemplateGarbageItem (AddressTemplateGarbageItemKey) VALUES (1);

CREATE TABLE AddressTemplateQtyField (
	AddressTemplateQtyFieldKey INTEGER PRIMARY KEY,
	AddressTemplateServiceKey INTEGER NOT NULL DEFAULT 1,
	QuantityFieldKey INTEGER NOT NULL DEFAULT 1
);
INSERT INTO AddressTemplateQtyField (AddressTemplateQtyFieldKey) VALUES (1);

CREATE TABLE AddressTemplateQtyItem (
	AddressTemplateQtyItemKey INTEGER PRIMARY KEY,
	AddressTemplateServiceKey INTEGER NOT NULL DEFAULT 1,
	AddressTemplateQtyFieldKey INTEGER NOT NULL DEFAULT 1,
	QuantityItemKey INTEGER NOT NULL DEFAULT 1,
	QuantityAtAddress INTEGER NOT NULL DEFAULT 0
);
INSERT INTO AddressTemplateQtyItem (AddressTemplateQtyItemKey) VALUES (1);
