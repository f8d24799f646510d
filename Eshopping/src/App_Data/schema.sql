CREATE SCHEMA dbo;
CREATE TABLE dbo."Categories" ("Id" serial PRIMARY KEY, "Name" text);
CREATE TABLE dbo."Items" ("Id" serial PRIMARY KEY, "Name" text, "Price" int NOT NULL, "Description" text, "Category" text, "Image" text);
CREATE TABLE dbo."Accounts" ("Id" serial PRIMARY KEY, "Name" text, "Email" text, "Password" text, "Image" text);
CREATE TABLE dbo."Carts" ("Id" serial PRIMARY KEY, "ItemId" int NOT NULL, "AccountID" int NOT NULL, "Name" text, "Image" text, "Quantity" int NOT NULL, "Price" int NOT NULL);
CREATE TABLE dbo."WishLists" ("Id" serial PRIMARY KEY, "Name" text, "Price" int NOT NULL, "Description" text, "Category" text, "Image" text, "ItemId" int NOT NULL, "AccountId" int NOT NULL);
\copy dbo."Categories" ("Name") FROM 'categories.csv' CSV
\copy dbo."Items" ("Name", "Price", "Description", "Category", "Image") FROM 'items.csv' CSV
\copy dbo."Accounts" ("Name", "Email", "Password", "Image") FROM 'accounts.csv' CSV
