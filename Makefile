# make run: the site on 127.0.0.1:8080 (Ctrl-C stops it); make test: tests/run.sh against a throw-away copy of src/.
SITE = $(CURDIR)/src
PORT = 8080
RUNDIR = /tmp/ft-site-$(PORT)

# nginx on PORT passes every request to fastcgi-mono-server4 on PORT + 1000
define config
mkdir -p $(RUNDIR)/logs
printf 'daemon off; pid %s/nginx.pid; error_log %s/logs/error.log; events {}\nhttp { access_log off; client_body_temp_path %s; server { listen 127.0.0.1:%s; root %s;\nlocation / { include /etc/nginx/fastcgi_params; fastcgi_param SCRIPT_FILENAME $$document_root$$fastcgi_script_name; fastcgi_pass 127.0.0.1:%s; } } }\n' \
	$(RUNDIR) $(RUNDIR) $(RUNDIR) $(PORT) $(SITE) $$(($(PORT) + 1000)) > $(RUNDIR)/nginx.conf
endef
mono = fastcgi-mono-server4 /applications=/:$(SITE) /socket=tcp:127.0.0.1:$$(($(PORT) + 1000)) > $(RUNDIR)/logs/mono.log 2>&1 & echo $$! > $(RUNDIR)/mono.pid
nginx = nginx -p $(RUNDIR) -c $(RUNDIR)/nginx.conf

.PHONY: run test
run: src/App_Data/FT.db
	$(config)
	@echo "Sign in: http://127.0.0.1:$(PORT)/stubs/SignIn.aspx?UserCode=1"
	$(mono); trap : INT TERM; $(nginx); kill $$(cat $(RUNDIR)/mono.pid)

src/App_Data/FT.db:
	sqlite3 $@ < src/App_Data/FT.sql

test: SITE = /tmp/ft-test-site
test: PORT = 8180
test:
	rm -rf $(SITE) && cp -r src $(SITE) && rm -f $(SITE)/App_Data/FT.db $(SITE)/App_Data/ErrorLog.txt
	sqlite3 $(SITE)/App_Data/FT.db < src/App_Data/FT.sql
	$(config)
	$(mono); $(nginx) & echo $$! > $(RUNDIR)/nginx.pid; \
	SITE=$(SITE) tests/run.sh http://127.0.0.1:$(PORT); rc=$$?; kill $$(cat $(RUNDIR)/mono.pid $(RUNDIR)/nginx.pid); exit $$rc
