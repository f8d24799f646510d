CREATE SCHEMA dbo;
CREATE TABLE dbo."Categories" ("CategoryID" serial PRIMARY KEY, "CategoryName" text);
CREATE TABLE dbo."Customers" ("CustomerID" text PRIMARY KEY, "ContactName" text);
CREATE TABLE dbo."Orders" ("OrderID" serial PRIMARY KEY, "CustomerID" text);
CREATE TABLE dbo."Order_Details" ("OrderID" int, "ProductID" int, PRIMARY KEY ("OrderID", "ProductID"));
CREATE TABLE dbo."Products" ("ProductID" serial PRIMARY KEY, "ProductName" text);
\copy dbo."Customers" FROM 'customers.csv' CSV
\copy dbo."Orders" ("CustomerID") FROM 'orders.csv' CSV
\copy dbo."Products" ("ProductName") FROM 'products.csv' CSV
