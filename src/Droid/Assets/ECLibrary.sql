-- Libreria EC (asset in sola lettura); ECLibrary.db si ricostruisce da qui con:
-- python3 -c "import sqlite3; sqlite3.connect('ECLibrary.db').executescript(open('ECLibrary.sql').read())"
-- Tipologia: 0 dritta, 1 a squadra, 2 a doppia squadra; Posizione: 0 a sinistra, 1 a destra; 9 = qualsiasi.
-- L'app elenca solo le pagine 1500 con Impiego & 1 e tralascia le ditte il cui nome inizia con "-".
PRAGMA page_size = 512;
CREATE TABLE DITTE0 (Codice INTEGER PRIMARY KEY, Ditta TEXT, Indirizzo TEXT, CAP TEXT, Comune TEXT, Provincia TEXT, Telefono TEXT, Fax TEXT, Internet TEXT, email TEXT, Note TEXT, PathFileIMG TEXT, Ordine INTEGER);
CREATE TABLE PAGINE700 (Pagina INTEGER PRIMARY KEY, IDMarca INTEGER, Modello TEXT, Materiale TEXT, Tipo TEXT, UltimoAggiornamento TEXT, PathFileIMG TEXT, Scheda TEXT, Impiego INTEGER);
CREATE TABLE DATI701 (Pagina INTEGER, Codice INTEGER, Tipo TEXT, Altezza REAL, Interasse REAL, Larghezza REAL, Profondita REAL, Filettatura TEXT, Qn_UNI REAL, Esp_N REAL, Contenuto REAL, Massa REAL, Note TEXT, Certificazione TEXT, PathFileIMG TEXT, FuoriProduzione INTEGER, Ambienti INTEGER, Serie TEXT, Scheda TEXT, Costo TEXT, DT TEXT, Descrizione TEXT, AltroAmbiente TEXT, Nome TEXT);
CREATE TABLE PAGINE1500 (Pagina INTEGER PRIMARY KEY, IDMarca INTEGER, Categoria TEXT, Regolabile INTEGER, UltimoAggiornamento TEXT, PathFileIMG TEXT, Scheda TEXT, Impiego INTEGER);
CREATE TABLE DATI1501 (Pagina INTEGER, Codice INTEGER, Tipo TEXT, Modello TEXT, Diametro TEXT, K REAL, Esp_n REAL, Portata_eq TEXT, D_min REAL, D_max REAL, Regolabile INTEGER, Note TEXT, Certificazione TEXT, Prezzo TEXT, PathFileIMG TEXT, FuoriProduzione INTEGER, Ambienti INTEGER, Serie TEXT, Scheda TEXT, Costo TEXT, CV REAL, PortK REAL, DpK REAL, AltroAmbiente TEXT, Norme TEXT, Tipologia INTEGER, Posizione INTEGER);

INSERT INTO DITTE0 (Codice, Ditta, Comune, Provincia) VALUES
 (1, 'Caleffi', 'Fontaneto d''Agogna', 'NO'),
 (2, 'Fondital', 'Vobarno', 'BS'),
 (3, 'IRSAP', 'Arquà Polesine', 'RO'),
 (4, 'Giacomini', 'San Maurizio d''Opaglio', 'NO'),
 (5, '- Marca non in elenco', NULL, NULL);

INSERT INTO PAGINE700 (Pagina, IDMarca, Modello, Materiale, Tipo, Impiego) VALUES
 (701, 2, 'Calidor Super B4', 'Alluminio', 'Elementi', 1),
 (702, 2, 'Exclusivo B3', 'Alluminio', 'Elementi', 1),
 (703, 3, 'Tesi 2', 'Acciaio', 'Tubolare', 1),
 (704, 5, 'Generico', 'Ghisa', 'Elementi', 1);

INSERT INTO DATI701 (Pagina, Codice, Tipo, Altezza, Interasse, Larghezza, Profondita, Qn_UNI, Esp_N) VALUES
 (701, 70101, 'Calidor Super B4 700', 781, 700, 80, 95, 151.1, 1.32),
 (701, 70102, 'Calidor Super B4 800', 881, 800, 80, 95, 168.5, 1.33),
 (702, 70201, 'Exclusivo B3 600', 681, 600, 80, 80, 113.3, 1.31),
 (703, 70301, 'Tesi 2 565', 565, 515, 45, 62, 38.4, 1.27),
 (703, 70302, 'Tesi 2 865', 865, 815, 45, 62, 56.2, 1.28),
 (704, 70401, 'Ghisa 3 colonne 690', 690, 623, 60, 110, 90.0, 1.30);

INSERT INTO PAGINE1500 (Pagina, IDMarca, Categoria, Regolabile, Impiego) VALUES
 (1501, 1, 'Valvole termostatizzabili serie 338', 1, 1),
 (1502, 1, 'Detentori serie 342', 0, 1),
 (1503, 1, 'Valvole per collettori serie 663', 1, 2),
 (1504, 3, 'Detentori IRSAP', 0, 3),
 (1505, 4, 'Valvole termostatizzabili R401', 1, 1);

INSERT INTO DATI1501 (Pagina, Codice, Tipo, Modello, Diametro, K, Regolabile, Tipologia, Posizione) VALUES
 (1501, 150101, 'Valvola a squadra', '338402', '3/8"', 1.4, 1, 1, 9),
 (1501, 150102, 'Valvola a squadra', '338403', '1/2"', 1.7, 1, 1, 9),
 (1501, 150103, 'Valvola dritta', '339402', '3/8"', 1.5, 1, 0, 9),
 (1501, 150104, 'Valvola a doppia squadra sinistra', '338502', '3/8"', 1.3, 1, 2, 0),
 (1501, 150105, 'Valvola a doppia squadra destra', '338602', '3/8"', 1.3, 1, 2, 1),
 (1502, 150201, 'Detentore dritto', '342402', '3/8"', 2.1, 0, 0, 9),
 (1502, 150202, 'Detentore a squadra', '342403', '1/2"', 2.4, 0, 1, 9),
 (1503, 150301, 'Valvola per collettore', '663004', '3/4"', 3.0, 1, 9, 9),
 (1504, 150401, 'Detentore universale', 'D12', '1/2"', 2.2, 0, 9, 9),
 (1505, 150501, 'Valvola a squadra', 'R401X033', '3/8"', 1.6, 1, 1, 9),
 (1505, 150502, 'Valvola dritta', 'R402X034', '1/2"', 1.8, 1, 0, 9);
