-- Test data: service definitions with their fields, values, quantity and garbage fields and items.
INSERT INTO ServiceField (ServiceFieldKey, Title, DefaultValue, IsValidateValue) VALUES
	(2, 'Meter size', 2, 1), (3, 'Rate factor', 7.5, 0);
INSERT INTO ServiceFieldValue (ServiceFieldKey, Value) VALUES (2, 1), (2, 2), (2, 4);
INSERT INTO ServiceOptions (ServiceOptionsKey, Service, ServiceCategory, District, AccountClass, ServiceClass1, ServiceClass2,
	ServiceField1Key, ServiceField2Key, AssetType, ServiceType, ConsumptionPercentage, IsBillImperviousAreaOnly,
	IsForBuilders, IsForOwners, IsForTenants) VALUES
	(2, 'WATER', 'Address', 'D1', 'RES', 'W1', 'W2', 2, 3, 'Quantity', 'Consumption_And_Impervious_Area', 80, 0, 1, 1, 0),
	(3, 'GARB', 'Address', 'D1', 'RES', 'G1', 'G2', 1, 1, 'Garbage', 'Impervious_Area', 0, 1, 0, 1, 1),
	(4, 'ACCT', 'Account', 'D1', 'RES', 'A1', 'A2', 1, 1, 'None', 'None', 0, 0, 0, 0, 0),
	(5, 'SEWER', 'Address', 'D2', 'COM', 'S1', 'S2', 1, 1, 'None', 'None', 0, 0, 0, 0, 1);
INSERT INTO QuantityField (QuantityFieldKey, ServiceOptionsKey, Title, Description) VALUES (2, 2, 'Fixtures', 'Per unit');
INSERT INTO QuantityItem (QuantityItemKey, QuantityFieldKey, Title, Description, MinimumQuantity, MaximumQuantity, DefaultQuantity) VALUES
	(2, 2, 'Sinks', 'Kitchen', 1, 10, 2), (3, 2, 'Baths', 'Full', 2, 0, 3);
INSERT INTO GarbageField (GarbageFieldKey, ServiceOptionsKey, Title, Description, Contents, NumberOfPickups) VALUES
	(2, 3, 'Bins', 'Curbside', 'Household', 2);
INSERT INTO GarbageItem (GarbageItemKey, GarbageFieldKey, Capacity, CapacityUOM, MinimumQuantity, MaximumQuantity, DefaultQuantity) VALUES
	(2, 2, 96, 'Gallons', 0, 5, 1), (3, 2, 64, 'Gallons', 2, 0, 2);
