REFS = -r:System.Web -r:System.Web.Services -r:System.Data -r:System.Configuration

all: src/bin/SampleWebService.dll

src/bin/SampleWebService.dll: src/*.cs
	mkdir -p src/bin
	mcs -target:library -out:$@ $(REFS) src/*.cs

# The SQL Server stand-in, the ASP.NET host and nginx; Ctrl-C stops all three.
run: all
	mkdir -p run
	python3 stubs/sqlserver.py 1433 src/App_Data/TESTDB.sql & sql=$$!; \
	fastcgi-mono-server4 /applications=/:$(CURDIR)/src /socket=tcp:127.0.0.1:9000 & mono=$$!; \
	nginx -p $(CURDIR)/ -c nginx.conf -e run/error.log -g 'daemon off;' & web=$$!; \
	trap 'kill $$sql $$mono $$web' INT TERM; wait

test: all
	bash tests/jobs.sh

.PHONY: all run test
